<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsProduto.wsProduto" %>
