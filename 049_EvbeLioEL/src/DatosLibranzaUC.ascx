<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DatosLibranzaUC" %>
<asp:TextBox ID="txtEmail" runat="server" />
<asp:TextBox ID="txtMovil" runat="server" />
<asp:CheckBox ID="chkHabilitado" runat="server" OnCheckedChanged="chkHabilitado_CheckedChanged" AutoPostBack="true" />
<asp:CheckBox ID="chkAceptar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
