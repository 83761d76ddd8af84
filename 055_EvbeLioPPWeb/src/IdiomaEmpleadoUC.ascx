<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IdiomaEmpleadoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodIdioma" runat="server" />
<asp:DropDownList ID="ddlCodIdiomaDestreza" runat="server" />
<asp:DropDownList ID="ddlCodIdiomaNivel" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodIdioma" runat="server" />
<asp:HiddenField ID="hdCodIdiomaDestreza" runat="server" />
