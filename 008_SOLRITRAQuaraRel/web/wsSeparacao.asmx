<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsSeparacao.wsSeparacao" %>
