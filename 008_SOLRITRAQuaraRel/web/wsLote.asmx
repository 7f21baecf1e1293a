<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsLote.wsLote" %>
