<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.AdministracionPuntosUC" %>
<asp:RadioButtonList ID="rblPuntos" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblPuntos_SelectedIndexChanged" />
<asp:CheckBox ID="chkValidar" runat="server" AutoPostBack="true" OnCheckedChanged="chkValidar_CheckedChanged" />
<asp:Label ID="lblUltimaFecha" runat="server" />
<asp:TextBox ID="txtUltimaFecha" runat="server" />
<asp:Label ID="lblUltimoValor" runat="server" />
<asp:TextBox ID="txtUltimoValor" runat="server" />
<asp:Label ID="lblNuevaFecha" runat="server" />
<asp:TextBox ID="txtNuevaFecha" runat="server" />
<asp:Label ID="lblNuevovalor" runat="server" />
<asp:TextBox ID="txtNuevoValor" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
