<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.EsquemaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEsquema" runat="server" />
<asp:TextBox ID="txtEsquema" runat="server" />
<asp:DropDownList ID="ddlTipoEsquema" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
