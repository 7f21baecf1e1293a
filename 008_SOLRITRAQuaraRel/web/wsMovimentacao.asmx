<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsMovimentacao.wsMovimentacao" %>
