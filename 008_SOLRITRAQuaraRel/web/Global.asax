<%@ Application Inherits="wsQuaraRel.Global" Language="C#" %>
