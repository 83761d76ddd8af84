<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Button ID="btnAgregarEtapa" runat="server" OnClick="btnAgregarEtapa_Click" />
<asp:Button ID="btnCancelarEdicionEtapa" runat="server" OnClick="btnCancelarEdicionEtapa_Click" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaConcertacion" runat="server" />
<asp:TextBox ID="txtFechaSeguimiento1" runat="server" />
<asp:TextBox ID="txtFechaSeguimiento2" runat="server" />
<asp:TextBox ID="txtFechaSeguimiento3" runat="server" />
<asp:TextBox ID="txtFechaSeguimiento4" runat="server" />
<asp:TextBox ID="txtFechaCalificacion" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionInterpretacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" />
<asp:DropDownList ID="ddlEtapa" runat="server" />
<asp:CheckBox ID="chkVersionAnterior" runat="server" />
<asp:Panel ID="pnlFechas" runat="server" />
<asp:Panel ID="pnlEtapas" runat="server" />
<asp:GridView ID="gvEtapas" runat="server" OnRowCommand="gvEtapas_RowCommand" />
<asp:TextBox ID="txtEtapaFechaInicio" runat="server" />
<asp:TextBox ID="txtEtapaFechaFin" runat="server" />
<asp:TextBox ID="txtEtapaFechaLimite" runat="server" />
<asp:TextBox ID="txtFechaCalificacion2" runat="server" />
<asp:Label ID="lblFechaCalificacion" runat="server" />
<asp:Label ID="lblFechaseguimiento1" runat="server" />
<asp:Label ID="lblFechaseguimiento2" runat="server" />
<asp:Label ID="lblFechaseguimiento3" runat="server" />
<asp:Label ID="lblFechaseguimiento4" runat="server" />
<div id="fechaConcertacion" runat="server"></div>
<div id="fechaSeguimiento3" runat="server"></div>
<div id="fechaSeguimiento4" runat="server"></div>
<div id="pnlFechaCalificacion2" runat="server"></div>
<asp:HiddenField ID="hfCodClaseGerentes" runat="server" />
<asp:HiddenField ID="hfCodTipoGerentes" runat="server" />
<asp:HiddenField ID="hfCodClaseRamaJudicial" runat="server" />
<asp:HiddenField ID="hfEtapaEditCod" runat="server" />
