<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CuentaContableUC" %>
<asp:HiddenField ID="hdCodCuenta" runat="server" />
<asp:TextBox ID="txtCodCuenta" runat="server" />
<asp:TextBox ID="txtCuentaContable" runat="server" />
<asp:TextBox ID="txtOpciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
