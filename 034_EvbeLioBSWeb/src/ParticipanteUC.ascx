<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ParticipanteUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodActividad" runat="server" />
<asp:Label ID="lblEquipo" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server"><asp:ListItem Value="E">Empleado</asp:ListItem><asp:ListItem Value="F">Familiar</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlTipoDoc" runat="server" />
<asp:TextBox ID="txtNumDocParticipante" runat="server" />
<asp:TextBox ID="txtParticipante" runat="server" />
<asp:ListBox ID="lstConsultas" runat="server" />
<asp:Label ID="lblConsultas" runat="server" />
<asp:Label ID="lblEmpleado" runat="server" />
<asp:Label ID="lblRelacion" runat="server" />
<asp:TextBox ID="txtPuesto" runat="server" />
<asp:Label ID="lblPuesto" runat="server" />
<asp:Label ID="lblNumDocumento" runat="server" />
<asp:Label ID="lblParticipante" runat="server" />
<asp:Label ID="lblTipoDocumento" runat="server" />
<asp:TextBox ID="txtFechaInscripcion" runat="server" />
<asp:Label ID="lblTipoInscripcion" runat="server" />
<asp:DropDownList ID="ddlTipoInscripcion" runat="server" />
<asp:DropDownList ID="ddlCodEquipo" runat="server" />
<asp:TextBox ID="txtCodActividad" runat="server" />
<asp:Button ID="btnCodActividad" runat="server" />
<asp:TextBox ID="txtTipoActividad" runat="server" />
<asp:Button ID="btnBuscarEmpleado" runat="server" />
<asp:Panel ID="pnlConsultas" runat="server"></asp:Panel>
<asp:Panel ID="pnlIndividual" runat="server"></asp:Panel>
<asp:HiddenField ID="hdCodActividad" runat="server" />
<asp:HiddenField ID="hdCodEquipo" runat="server" />
<asp:HiddenField ID="hdNumDocParticipante" runat="server" />
