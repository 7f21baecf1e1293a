<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsQuaraRel.wsAtualizacao" %>
