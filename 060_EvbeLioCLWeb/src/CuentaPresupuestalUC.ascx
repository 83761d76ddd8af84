<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CuentaPresupuestalUC" %>
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestalPadre" runat="server" />
<asp:Button ID="btnCodPadre" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestalPadre" runat="server" />
<asp:TextBox ID="txtNivel" runat="server" />
<asp:TextBox ID="txtArbolFormato" runat="server" />
<asp:CheckBox ID="chkEsActiva" runat="server" />
<asp:CheckBox ID="chkEsGrupo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodCuentaPresupuestal" runat="server" />
