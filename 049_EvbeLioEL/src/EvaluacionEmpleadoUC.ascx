<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleado" %>
<asp:TextBox ID="txtPorcentajeNumero" runat="server" />
<asp:TextBox ID="txtEsDocenteAnual" runat="server" />
<asp:TextBox ID="txtCodAtributoTipoComportamentales" runat="server" />
<asp:TextBox ID="txtPorcentajeConcertado" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacionClase" runat="server" />
<asp:TextBox ID="txtEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtModelo" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:Panel ID="pnlDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Panel ID="pnlEvaluadores" runat="server" />
<asp:TextBox ID="txtEvaluadores" runat="server" />
<asp:Panel ID="pnlPendientes" runat="server" />
<asp:TextBox ID="txtPendientes" runat="server" />
<asp:Panel ID="pnlPorcentajeAnterior" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:Panel ID="pnlDiasEvaluados" runat="server" />
<asp:TextBox ID="txtDiasEvaluados" runat="server" />
<asp:TextBox ID="txtFechaNotificacion" runat="server" AutoPostBack="true" OnTextChanged="txtFechaNotificacion_TextChanged" />
<asp:Panel ID="pnlPorcentaje" runat="server" />
<asp:DropDownList ID="ddlGrupo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrupo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipo_SelectedIndexChanged" />
<asp:TextBox ID="txtPorcentajeAtributoTipo" runat="server" AutoPostBack="true" OnTextChanged="txtPorcentajeAtributoTipo_TextChanged" />
<asp:DropDownList ID="ddlAtributo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAtributo_SelectedIndexChanged" />
<asp:CheckBox ID="chkNoAplicaCalificacion" runat="server" AutoPostBack="true" OnCheckedChanged="chkNoAplicaCalificacion_CheckedChanged" />
<asp:TextBox ID="txtPuntajeAtributo" runat="server" AutoPostBack="true" OnTextChanged="txtPuntajeAtributo_TextChanged" />
<asp:Panel ID="pnlControlesCalificacion" runat="server" />
<asp:Panel ID="pnlContribucion" runat="server" />
<asp:DropDownList ID="ddlContribucion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContribucion_SelectedIndexChanged" />
<asp:TextBox ID="txtContribucion" runat="server" />
<asp:Panel ID="pnlCriterios" runat="server" />
<asp:TextBox ID="txtCriterios" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:DataGrid ID="dgConductasAsociadas" runat="server" />
<asp:DropDownList ID="ddlEvidencia" runat="server" />
<asp:Button ID="btnAgregar" runat="server" OnClick="btnAgregar_Click" />
<asp:DataGrid ID="dgEvidencias" runat="server" />
<asp:Panel ID="pnlCalificacionPeriodoPrueba" runat="server" />
<asp:Panel ID="pnlPonderacion" runat="server" />
<asp:TextBox ID="txtPonderacion" runat="server" />
<asp:DataGrid ID="dgDesempeños" runat="server" />
<asp:Panel ID="pnlRango" runat="server" />
<asp:Label ID="lblRangoCalificacion" runat="server" />
<asp:Panel ID="pnlObservaciones" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnGuardar" runat="server" OnClick="btnGuardar_Click" />
<asp:Panel ID="pnlCalificacionAnual" runat="server" />
<asp:TextBox ID="txtPromedioAtributoTipo" runat="server" />
<asp:TextBox ID="txtPonderacionAtributoTipo" runat="server" />
<asp:TextBox ID="txtCalificacionFuncionales" runat="server" />
<asp:TextBox ID="txtCalificacionComportamentales" runat="server" />
<asp:TextBox ID="txtCalificacionFinal" runat="server" />
<asp:TextBox ID="txtValoracion" runat="server" />
<asp:Button ID="btnGuardarAnual" runat="server" OnClick="btnGuardarAnual_Click" />
<asp:Button ID="btnNuevoSeguimiento" runat="server" OnClick="btnNuevoSeguimiento_Click" />
<asp:DataGrid ID="dgEvalEmpleadoSeguimientoFlt" runat="server" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Label ID="lblMensajes" runat="server" />
