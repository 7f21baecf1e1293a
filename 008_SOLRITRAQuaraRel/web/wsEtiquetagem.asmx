<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsEtiquetagem.wsEtiquetagem" %>
