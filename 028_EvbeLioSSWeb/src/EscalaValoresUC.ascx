<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EscalaValoresUC" %>
<asp:TextBox ID="txtCodEscalaValores" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEscalaValores" runat="server" />
<asp:DropDownList ID="ddlCodMaestroEscala" runat="server" />
<asp:HiddenField ID="hdCodEscalaValores" runat="server" />
