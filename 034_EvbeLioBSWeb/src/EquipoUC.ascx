<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.EquipoUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEquipo" runat="server" />
<asp:TextBox ID="txtPuesto" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEquipo" runat="server" />
<asp:TextBox ID="TxtActividad" runat="server" />
<asp:Button ID="BtnActividad" runat="server" />
<asp:TextBox ID="TxtCodActividad1" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:HiddenField ID="hdCodActividad" runat="server" />
<asp:HiddenField ID="hdCodEquipo" runat="server" />
<asp:HiddenField ID="hdEquipo" runat="server" />
