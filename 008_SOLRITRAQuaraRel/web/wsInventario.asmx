<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsInventario.wsInventario" %>
