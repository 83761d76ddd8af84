<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ValidacionInformacion2UC" %>
<asp:Panel ID="pnlLinks" runat="server" />
<asp:Label ID="lblTexto" runat="server" />
<asp:Panel ID="pnlConfirmar" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:CheckBox ID="chkConfirmar" runat="server" />
<asp:Panel ID="pnlEstado" runat="server" />
<asp:Label ID="lblEstado" runat="server" />
<asp:Button ID="btnValidar" runat="server" OnClick="btnValidar_Click" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
