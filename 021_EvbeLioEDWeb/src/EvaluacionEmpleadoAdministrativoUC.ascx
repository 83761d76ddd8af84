<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoAdministrativoUC" %>
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionMotivo" runat="server" />
<asp:TextBox ID="txtCodJefeInmediato" runat="server" />
<asp:Button ID="btnCodJefeInmediato" runat="server" />
<asp:TextBox ID="txtJefeInmediato" runat="server" />
<asp:TextBox ID="txtCodEvaluador" runat="server" />
<asp:Button ID="btnCodEvaluador" runat="server" />
<asp:TextBox ID="txtEvaluador" runat="server" />
<asp:TextBox ID="txtEmpleoJefeInmediato" runat="server" />
<asp:TextBox ID="txtEmpleoEvaluador" runat="server" />
<asp:TextBox ID="txtAreaJefeInmediato" runat="server" />
<asp:TextBox ID="txtAreaEvaluador" runat="server" />
<asp:TextBox ID="txtDias" runat="server" />
<asp:TextBox ID="txtCalificacionControlInterno" runat="server" />
<asp:TextBox ID="txtVinculacionDet" runat="server" />
<asp:TextBox ID="txtNumVinculacion" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:TextBox ID="txtEstadoEval" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaFirma" runat="server" OnTextChanged="txtFechaFirma_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFechaCompromisos" runat="server" OnTextChanged="txtFechaCompromisos_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtPlanMejoramiento" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnCalcular" runat="server" />
<asp:TextBox ID="txtCalificacionEvaluacion" runat="server" />
<asp:TextBox ID="txtCalificacionFinal" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblUnidades" runat="server" />
<asp:Button ID="btnNuevaUnidad" runat="server" />
<asp:Label ID="lblSeguimiento" runat="server" />
<asp:Button ID="btnNuevoSeguimiento" runat="server" />
<asp:DataGrid ID="dgEvalEmpleadoSeguimientoFlt" runat="server" />
<asp:Label ID="lblRecurso" runat="server" />
<asp:Button ID="btnNuevoRecurso" runat="server" />
<asp:DataGrid ID="dgEvalEmpleadoRecursoFlt" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoElementoFlt" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:Label ID="lblCalificacion" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Button ID="btnNuevoIndicarValorAgregado" runat="server" />
<asp:DataGrid ID="ddlIndicadorVlrAgregado" runat="server" />
<asp:DataGrid ID="dgIndicadorValorAgregado" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodIndicadorVlrA" />
    <asp:BoundColumn DataField="IndicadorVlrA" />
    <asp:BoundColumn DataField="FactorCumplimiento" />
    <asp:EditCommandColumn EditText="Editar" />
    <asp:ButtonColumn CommandName="Delete" Text="Eliminar" />
  </Columns>
</asp:DataGrid>
<asp:Label ID="lblIndicadorValorAgregado" runat="server" />
<asp:Panel ID="pnlDatosEvaluacion" runat="server" />
<asp:Panel ID="pnlObservacionesMejoramiento" runat="server" />
<asp:Label ID="lblFechaFirma" runat="server" />
<asp:Label ID="lblFechaCompromisos" runat="server" />
<asp:Label ID="lblCalificacionEvaluacion" runat="server" />
<asp:Panel ID="pnlCalificacionPonderada" runat="server" />
<asp:Panel ID="pnlValoracionEvaluacion" runat="server" />
<asp:Label ID="lblFechaNotificacion" runat="server" />
<asp:TextBox ID="txtFechaNotificacion" runat="server" OnTextChanged="txtFechaNotificacion_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlFechaFirma" runat="server" />
<asp:Panel ID="pnlFechaCompromisos" runat="server" />
<asp:Panel ID="pnlFechaNotificacion" runat="server" />
<asp:Panel ID="pnlCalcular" runat="server" />
<asp:Panel ID="pnlCalificacionControlInterno" runat="server" />
<asp:Label ID="lblCalificacionPonderada" runat="server" />
<asp:TextBox ID="txtValoracion" runat="server" />
<asp:Panel ID="pnlCalificacionDefinitiva" runat="server" />
<asp:TextBox ID="txtCalificacionDefinitiva" runat="server" />
<asp:Label ID="lblCalificacionDefinitiva" runat="server" />
<asp:Panel ID="pnlCalificacionCInterno" runat="server" />
