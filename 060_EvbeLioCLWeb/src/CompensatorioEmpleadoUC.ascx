<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioEmpleadoUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtCodCompensatorioProceso" runat="server" />
<asp:Button ID="btnCompensatorioProceso" runat="server" />
<asp:TextBox ID="txtCompensatorioProceso" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtHoras" runat="server" />
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdCodCompensatorioProceso" runat="server" />
