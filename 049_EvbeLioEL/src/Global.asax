<%@ Application Inherits="EvbeLio.EL.Global" Language="C#" %>
