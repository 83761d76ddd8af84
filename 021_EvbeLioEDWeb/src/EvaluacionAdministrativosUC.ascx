<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionAdministrativosUC" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionInterpretacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:CheckBox ID="chkVersionAnterior" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
