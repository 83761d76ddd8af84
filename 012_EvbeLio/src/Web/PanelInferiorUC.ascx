<%@ Control Language="C#" Inherits="EvbeLio.Web.PanelInferiorUC" %>
