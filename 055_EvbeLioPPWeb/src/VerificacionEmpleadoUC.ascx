<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.VerificacionEmpleadoUC" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlCodVerificacionTipo" runat="server" />
<asp:DropDownList ID="ddlCodVerificacionValor" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodVerificacionTipo" runat="server" />
