<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.PanelInferiorUC" %>
