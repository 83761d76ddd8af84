<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionPorEmpleadoUC" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" OnTextChanged="txtCodEvaluacion_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" OnClick="btnCodEmpleado_Click" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionMotivo" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" OnTextChanged="txtCodCiudad_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" OnTextChanged="txtFechaCorte_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCodJefeInmediato" runat="server" OnTextChanged="txtCodJefeInmediato_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodJefeInmediato" runat="server" />
<asp:TextBox ID="txtJefeInmediato" runat="server" />
<asp:TextBox ID="txtEmpleoJefeInmediato" runat="server" />
<asp:TextBox ID="txtAreaJefeInmediato" runat="server" />
<asp:TextBox ID="txtCodEvaluador" runat="server" OnTextChanged="txtCodEvaluador_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvaluador" runat="server" />
<asp:TextBox ID="txtEvaluador" runat="server" />
<asp:TextBox ID="txtEmpleoEvaluador" runat="server" />
<asp:TextBox ID="txtAreaEvaluador" runat="server" />
<asp:TextBox ID="txtDias" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" OnTextChanged="txtFechaIni_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFechaFin" runat="server" OnTextChanged="txtFechaFin_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlFechaFirma" runat="server"></asp:Panel>
<asp:Label ID="lblFechaFirma" runat="server" />
<asp:TextBox ID="txtFechaFirma" runat="server" OnTextChanged="txtFechaFirma_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlFechaCompromisos" runat="server"></asp:Panel>
<asp:Label ID="lblFechaCompromisos" runat="server" />
<asp:TextBox ID="txtFechaCompromisos" runat="server" OnTextChanged="txtFechaCompromisos_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlFechaNotificacion" runat="server"></asp:Panel>
<asp:Label ID="lblFechaNotificacion" runat="server" />
<asp:TextBox ID="txtFechaNotificacion" runat="server" OnTextChanged="txtFechaNotificacion_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlObservacionesMejoramiento" runat="server"></asp:Panel>
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtPlanMejoramiento" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Panel ID="pnlCalcular" runat="server"></asp:Panel>
<asp:Button ID="btnCalcular" runat="server" OnClick="btnCalcular_Click" />
<asp:Panel ID="pnlEvaluacionCalificacion" runat="server"></asp:Panel>
<asp:Label ID="lblCalificacionEvaluacion" runat="server" />
<asp:TextBox ID="txtCalificacionEvaluacion" runat="server" />
<asp:Panel ID="pnlCalificacionControlInterno" runat="server"></asp:Panel>
<asp:Label ID="lblCalificacion" runat="server" />
<asp:TextBox ID="txtCalificacionControlInterno" runat="server" OnTextChanged="txtCalificacionControlInterno_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlValoracionEvaluacion" runat="server"></asp:Panel>
<asp:TextBox ID="txtValoracion" runat="server" />
<asp:Panel ID="pnlCalificacionPonderada" runat="server"></asp:Panel>
<asp:Label ID="lblCalificacionPonderada" runat="server" />
<asp:TextBox ID="txtCalificacionFinal" runat="server" />
<asp:Panel ID="pnlCamposPequenos" runat="server"></asp:Panel>
<asp:TextBox ID="txtVinculacionDet" runat="server" />
<asp:TextBox ID="txtNumVinculacion" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:TextBox ID="txtEstadoEval" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Button ID="btnCalificar" runat="server" OnClick="btnCalificar_Click" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlDatosEvaluacion" runat="server"></asp:Panel>
<asp:Label ID="lblUnidades" runat="server" />
<asp:Button ID="btnNuevaUnidad" runat="server" OnClick="btnNuevaUnidad_Click" />
<asp:DataGrid ID="dgEvaluacionEmpleadoElementoFlt" runat="server" OnItemDataBound="dgEvaluacionEmpleadoElementoFlt_ItemDataBound" />
<asp:Label ID="lblSeguimiento" runat="server" />
<asp:Button ID="btnNuevoSeguimiento" runat="server" OnClick="btnNuevoSeguimiento_Click" />
<asp:DataGrid ID="dgEvalEmpleadoSeguimientoFlt" runat="server" OnItemDataBound="dgEvalEmpleadoSeguimientoFlt_ItemDataBound" />
<asp:Panel ID="pnlRecursos" runat="server"></asp:Panel>
<asp:Label ID="lblRecurso" runat="server" />
<asp:Button ID="btnNuevoRecurso" runat="server" OnClick="btnNuevoRecurso_Click" />
<asp:DataGrid ID="dgEvalEmpleadoRecursoFlt" runat="server" OnItemDataBound="dgEvalEmpleadoRecursoFlt_ItemDataBound" />
