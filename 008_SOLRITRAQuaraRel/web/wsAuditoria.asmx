<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsAuditoria.wsAuditoria" %>
