<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsConsulta.wsConsultas" %>
