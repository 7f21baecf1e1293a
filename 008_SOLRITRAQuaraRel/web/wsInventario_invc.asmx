<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsInventario_invc.wsInventario_invc" %>
