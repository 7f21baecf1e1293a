<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsCompras.wsCompras" %>
