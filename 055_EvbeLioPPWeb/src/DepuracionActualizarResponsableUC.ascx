<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DepuracionActualizarResponsableUC" %>
<asp:TextBox ID="txtCodDepuracionProceso" runat="server" AutoPostBack="true" OnTextChanged="txtCodDepuracionProceso_TextChanged" />
<asp:Button ID="btnDepuracionProceso" runat="server" />
<asp:TextBox ID="txtDepuracionProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" AutoPostBack="true" OnTextChanged="txtCodDependencia_TextChanged" />
<asp:Button ID="btnDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleadoNuevo" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleadoNuevo_TextChanged" />
<asp:Button ID="btnEmpleadoNuevo" runat="server" />
<asp:TextBox ID="txtEmpleadoNuevo" runat="server" />
<asp:CheckBox ID="chkActualizarEnCascada" runat="server" AutoPostBack="true" OnCheckedChanged="chkActualizarEnCascada_CheckedChanged" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
