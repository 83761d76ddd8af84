<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioEmpleadoHorasUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodVinculacion" runat="server" />
<asp:TextBox ID="txtCodVinculacion" runat="server" />
<asp:TextBox ID="txtHorasE" runat="server" />
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
