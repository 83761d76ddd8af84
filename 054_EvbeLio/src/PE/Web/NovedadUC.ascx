<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.NovedadUC" %>
<asp:TextBox ID="txtCodFactor" runat="server" AutoPostBack="true" OnTextChanged="txtCodFactor_TextChanged" />
<asp:Button ID="btnFactor" runat="server" />
<asp:TextBox ID="txtFactor" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtConsecutivo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
