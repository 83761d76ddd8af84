<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoCompromisoAdministrativo" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlCodAtributoTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCodAtributoTipo_SelectedIndexChanged" />
<asp:Panel ID="pnlVersionVieja" runat="server" />
<asp:DropDownList ID="ddlCodAtributo" runat="server" />
<asp:TextBox ID="txtCompromisoEditado" runat="server" />
<asp:TextBox ID="txtMeta" runat="server" />
<asp:Panel ID="pnlVersionNueva" runat="server" />
<asp:Panel ID="pnlCodAtributoVersionNueva" runat="server" />
<asp:Label ID="lblCompromisoCombo" runat="server" />
<asp:DropDownList ID="ddlCodAtributoVersionNueva" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCodAtributoVersionNueva_SelectedIndexChanged" />
<asp:Panel ID="pnlCompromisoMetaVersionNueva" runat="server" />
<asp:Label ID="lblCompromisoCajaTexto" runat="server" />
<asp:TextBox ID="txtCompromisoVersionNueva" runat="server" />
<asp:Label ID="lblMeta" runat="server" />
<asp:TextBox ID="txtMetaVersionNueva" runat="server" />
<asp:Panel ID="pnlDefinicionConducta" runat="server" />
<asp:Label ID="lblDefinicion" runat="server" />
<asp:TextBox ID="txtDefinicion" runat="server" />
<asp:Label ID="lblConducta" runat="server" />
<asp:TextBox ID="txtConducta" runat="server" />
<asp:Panel ID="pnlMotivoAjuste" runat="server" />
<asp:DropDownList ID="ddlMotivoAjuste" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMotivoAjuste_SelectedIndexChanged" />
<asp:TextBox ID="txtFechaAjuste" runat="server" />
<asp:TextBox ID="txtFechaMeta" runat="server" />
<asp:Panel ID="pnlCriterio" runat="server" />
<asp:Label ID="lblCriterios" runat="server" />
<asp:TextBox ID="txtCriterio" runat="server" />
<asp:Panel ID="pnlPuntaje" runat="server" />
<asp:Label ID="lblPuntaje" runat="server" />
<asp:TextBox ID="txtPuntaje" runat="server" />
<asp:TextBox ID="txtPuntajeAnt" runat="server" />
<asp:Panel ID="pnlCalificacionLaboral" runat="server" />
<asp:Label ID="lblCalificacionLaboral" runat="server" />
<asp:TextBox ID="txtCalificacionLaboral" runat="server" />
<asp:TextBox ID="txtCalificacionAntLaboral" runat="server" />
<asp:Panel ID="pnlCalificacionComportamental" runat="server" />
<asp:Label ID="lblCalificacionComportamental" runat="server" />
<asp:DropDownList ID="ddlCalificacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCalificacion_SelectedIndexChanged" />
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="txtCalificacionComportamental" runat="server" />
<asp:TextBox ID="txtCalificacionAntComportamental" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlEvidencia" runat="server" />
<asp:Label ID="lblEvidencia" runat="server" />
<asp:Button ID="btnEvidencia" runat="server" OnClick="btnEvidencia_Click" />
<asp:DataGrid ID="dgEvaluacionEmpleadoCompromisoEvidencia" runat="server" />
<asp:Panel ID="pnlPlanMejoramiento" runat="server" />
<asp:Label ID="lblMejoramiento" runat="server" />
<asp:Button ID="btnMejoramiento" runat="server" OnClick="btnMejoramiento_Click" />
<asp:DataGrid ID="dgMejoramiento" runat="server" />
