<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.EquipoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodEquipo" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:TextBox ID="txtEquipo" runat="server" />
<asp:Button ID="BtnActividad" runat="server" />
<asp:TextBox ID="TxtCodActividad1" runat="server" />
<asp:TextBox ID="TxtActividad" runat="server" />
<asp:TextBox ID="txtCodActividad" runat="server" />
<asp:Button ID="btnCodActividad" runat="server" />
<asp:TextBox ID="txtActividad2" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
