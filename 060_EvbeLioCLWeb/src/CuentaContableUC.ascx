<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.CuentaContableUC" %>
<asp:HiddenField ID="hdCodCuenta" runat="server" />
<asp:TextBox ID="txtCodCuenta" runat="server" />
<asp:TextBox ID="txtCuentaContable" runat="server" />
<asp:TextBox ID="txtOpciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
