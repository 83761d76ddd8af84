<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DotacionEntregaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlPeriodo" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
