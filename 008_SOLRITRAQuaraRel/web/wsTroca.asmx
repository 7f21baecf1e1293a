<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsTroca.wsTroca" %>
