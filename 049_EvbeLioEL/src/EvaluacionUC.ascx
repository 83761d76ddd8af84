<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<ajaxToolkit:CalendarExtender ID="CaltxtFechaIni" runat="server" />
<ajaxToolkit:CalendarExtender ID="CaltxtFechaFin" runat="server" />
<ajaxToolkit:CalendarExtender ID="CaltxtFechaCierre" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" OnSelectedIndexChanged="ddlEvaluacionClase_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" OnSelectedIndexChanged="ddlCodEvaluacionTipo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodEvaluacionInterpretacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" OnTextChanged="txtFechaIni_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:CheckBox ID="chkVersionAnterior" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
