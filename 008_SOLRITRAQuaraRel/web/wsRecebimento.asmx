<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsRecebimento.wsRecebimento" %>
