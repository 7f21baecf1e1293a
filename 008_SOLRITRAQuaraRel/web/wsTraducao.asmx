<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsTraducao.wsTraducao" %>
