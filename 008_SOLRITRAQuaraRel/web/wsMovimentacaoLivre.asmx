<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsMovimentacaoLivre.wsMovimentacaoLivre" %>
