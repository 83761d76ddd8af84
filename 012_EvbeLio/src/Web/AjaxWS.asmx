<%@ WebService Language="C#" Class="EvbeLio.Web.AjaxWS" %>
