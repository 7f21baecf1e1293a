<%@ WebService Language="C#" Class="SOLRITRA.QuaraRel.wsConfEmbarque_Final.wsConfEmbarque_Final" %>
