<%@ Control Language="C#" Inherits="EVROLIN.HG.Web.NotaBuscarFltUC" %>
