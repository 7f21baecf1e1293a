<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsInventario_lojb.wsInventario_lojb" %>
