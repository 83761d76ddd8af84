<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.AusenciaUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdSecuenciaAusencia" runat="server" />
<asp:HiddenField ID="hdCodAusenciaTipo" runat="server" />
<asp:HiddenField ID="hdCodAusenciaSubTipo" runat="server" />
<asp:HiddenField ID="hdFechaOcurrencia" runat="server" />
<asp:HiddenField ID="hdMostrarOtraEntidad" runat="server" />
<asp:HiddenField ID="hdOcultarEntidad" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtVinculacionDet" runat="server" />
<asp:TextBox ID="txtSecuenciaAusencia" runat="server" />
<asp:DropDownList ID="ddlCodAusenciaTipo" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodAusenciaSubTipo" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodAusenciaEstado" runat="server" />
<asp:DropDownList ID="ddlCodSituacionLaboral" runat="server" />
<asp:Label ID="lblOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaFinOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaInicio" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtFechaFin" runat="server" AutoPostBack="true" />
<asp:Label ID="lblDiasCalendario" runat="server" />
<asp:TextBox ID="txtDiasCalendario" runat="server" AutoPostBack="true" />
<asp:Label ID="lblDiasHabiles" runat="server" />
<asp:TextBox ID="txtDiasHabiles" runat="server" />
<asp:Label ID="lblHoras" runat="server" />
<asp:TextBox ID="txtHoras" runat="server" AutoPostBack="true" />
<asp:Label ID="lblTotaldias" runat="server" />
<asp:TextBox ID="txtTotalDias" runat="server" />
<asp:Button ID="btnCalcular" runat="server" />
<asp:DropDownList ID="ddlEsProrroga" runat="server" AutoPostBack="true"><asp:ListItem Value="N">No</asp:ListItem><asp:ListItem Value="S">Si</asp:ListItem></asp:DropDownList>
<asp:Panel ID="pnlReferencia" runat="server">
    <asp:TextBox ID="txtProrrogaSecuencia" runat="server" AutoPostBack="true" />
    <asp:Button ID="BtnRefEscalafonSolicitud" runat="server" />
    <asp:TextBox ID="txtAusencia" runat="server" />
</asp:Panel>
<asp:Label ID="lblCodAusenciaRef" runat="server" />
<asp:TextBox ID="txtCodAusenciaRef" runat="server" />
<asp:Panel ID="pnlDiagnostico" runat="server">
    <asp:TextBox ID="txtCodTipoDiagnostico" runat="server" AutoPostBack="true" />
    <asp:Button ID="BtnTipoDiagnostico" runat="server" />
    <asp:TextBox ID="txtTipoDiagnostico" runat="server" />
    <asp:TextBox ID="txtRegistroMedico" runat="server" />
    <asp:TextBox ID="txtNumeroIncapacidad" runat="server" />
</asp:Panel>
<asp:DropDownList ID="ddlCodEntiedadExpide" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtCodCiudadExpedicion" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodCiudadExpedicion" runat="server" />
<asp:TextBox ID="txtCiudadExpedicion" runat="server" />
<asp:TextBox ID="txtCodEntidadDeSalud" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEntidadDeSalud" runat="server" />
<asp:TextBox ID="txtEntidadDeSalud" runat="server" />
<asp:TextBox ID="txtOtraEntidad" runat="server" />
<asp:Panel ID="pnlMotivo" runat="server">
    <asp:TextBox ID="txtFechaSolicitudPermiso" runat="server" />
    <asp:TextBox ID="txtMotivo" runat="server" />
</asp:Panel>
<asp:Panel ID="pnlActoAdministrativo" runat="server">
    <asp:Label ID="lblActoAdministrativo" runat="server" />
    <asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
    <asp:Label ID="lblFechaActoAdministrativo" runat="server" />
    <asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
    <asp:Label ID="lblNumeroActoAdministrativo" runat="server" />
    <asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
</asp:Panel>
<asp:Label ID="lblFechaTranscripcion" runat="server" />
<asp:TextBox ID="txtFechaTranscripcion" runat="server" />
<asp:TextBox ID="txtEstado" runat="server" />
<asp:CheckBox ID="chkNoConfirmado" runat="server" AutoPostBack="true" />
<asp:CheckBox ID="chkHistorico" runat="server" AutoPostBack="true" OnCheckedChanged="chkHistorico_CheckedChanged" />
<asp:CheckBox ID="chkReliq" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtObs" runat="server" TextMode="MultiLine" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
