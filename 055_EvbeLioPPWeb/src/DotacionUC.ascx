<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DotacionUC" %>
<asp:DataGrid ID="dgDotacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodElemento" runat="server" />
<asp:TextBox ID="txtTalla" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCantidad" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodElemento" runat="server" />
