<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsEmbalagem.wsEmbalagem" %>
