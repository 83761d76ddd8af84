<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.ReservarOcurrenciaUC" %>
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:TextBox ID="txtOcurrencia" runat="server" />
<asp:CheckBox ID="chkReservar" runat="server" AutoPostBack="true" OnCheckedChanged="chkReservar_CheckedChanged" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlMotivo" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
