<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsInventario_inva.wsInventario_inva" %>
