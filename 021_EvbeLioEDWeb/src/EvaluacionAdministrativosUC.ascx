<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionAdministrativosUC" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEvaluacionClase_SelectedIndexChanged" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCodEvaluacionTipo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlCodEvaluacionInterpretacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" AutoPostBack="true" OnTextChanged="txtFechaIni_TextChanged" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:CheckBox ID="chkVersionAnterior" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
