<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsInventario_invb.wsInventario_invb" %>
