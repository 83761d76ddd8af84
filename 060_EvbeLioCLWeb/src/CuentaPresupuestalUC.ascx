<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.CuentaPresupuestalUC" %>
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestalPadre" runat="server" AutoPostBack="true" OnTextChanged="txtCodCuentaPresupuestalPadre_TextChanged" />
<asp:Button ID="btnCodPadre" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestalPadre" runat="server" />
<asp:TextBox ID="txtNivel" runat="server" />
<asp:TextBox ID="txtArbolFormato" runat="server" />
<asp:CheckBox ID="chkEsActiva" runat="server" />
<asp:CheckBox ID="chkEsGrupo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodCuentaPresupuestal" runat="server" />
