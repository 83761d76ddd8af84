<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.PrepensionMasivoUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodNomina" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:TextBox ID="txtTotalRegistros" runat="server" />
<asp:TextBox ID="txtInsertados" runat="server" />
<asp:TextBox ID="txtNomina" runat="server" />
<asp:Button ID="btnCodNomina" runat="server" />
<asp:Panel ID="pnlResultados" runat="server"></asp:Panel>
