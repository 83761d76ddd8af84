<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.ParticipanteProgramaSaludUC" %>
<asp:TextBox ID="txtCodParticipanteProgramaSalud" runat="server" />
<asp:TextBox ID="txtNumDocParticipante" runat="server" />
<asp:DropDownList ID="ddlCodTipoDocumento" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server" />
<asp:CheckBox ID="chkAsiste" runat="server" />
<asp:TextBox ID="txtNombre" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodProgramaSalud" runat="server" />
<asp:Panel ID="PanelIndividual" runat="server"></asp:Panel>
<asp:HiddenField ID="hdCodEjecucionProgramaSalud" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Label ID="lblTipoInscripcion" runat="server" />
<asp:DropDownList ID="ddlTipoInscripcion" runat="server" />
<asp:Label ID="lblConsultas" runat="server" />
<asp:ListBox ID="lstConsultas" runat="server" />
