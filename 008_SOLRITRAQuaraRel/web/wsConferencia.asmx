<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsConferencia.wsConferencia" %>
