<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.EstablecimientoEducativoFltUc" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:DropDownList ID="ddlZona" runat="server" />
<asp:DropDownList ID="ddlJornada" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Button ID="btnCodEstablecimiento" runat="server" />
<asp:TextBox ID="txtCodEstablecimiento" runat="server" />
<asp:DropDownList ID="ddlTipoDependencia" runat="server" />
<asp:Label ID="lblDependencia" runat="server" />
<asp:Label ID="lblEstablecimiento" runat="server" />
<asp:TextBox ID="txtEstablecimiento" runat="server" />
<asp:Panel ID="pnlEstablecimiento" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
