<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsConfEmbarque.wsConfEmbarque" %>
