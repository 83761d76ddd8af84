<%@ Application Inherits="EvbeLio.Web.Global" Language="C#" %>
