<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.FactorUC" %>
<asp:TextBox ID="txtCodFactor" runat="server" AutoPostBack="true" OnTextChanged="txtCodFactor_TextChanged" />
<asp:TextBox ID="txtFactor" runat="server" />
<asp:DropDownList ID="ddlFactorTipo" runat="server" />
<asp:DropDownList ID="ddlOrden" runat="server" />
<asp:CheckBoxList ID="chkMetodosCalculo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
