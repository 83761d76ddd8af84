<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.GE.Web.GestorConsultaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
