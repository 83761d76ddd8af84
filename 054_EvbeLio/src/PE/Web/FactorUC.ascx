<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PE.Web.FactorUC" %>
<asp:TextBox ID="txtCodFactor" runat="server" />
<asp:TextBox ID="txtFactor" runat="server" />
<asp:DropDownList ID="ddlFactorTipo" runat="server" />
<asp:DropDownList ID="ddlOrden" runat="server" />
<asp:CheckBoxList ID="chkMetodosCalculo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
