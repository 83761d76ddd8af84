<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.CalificacionEvaluacionUC" %>
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:TextBox ID="txtCodCalificacion" runat="server" />
<asp:DropDownList ID="ddlCodCalificacionEvalTipo" runat="server" />
<asp:TextBox ID="txtEvaluador" runat="server" />
<asp:Button ID="btnCodEvaluador" runat="server" />
<asp:TextBox ID="txtCodEvaluador" runat="server" />
<asp:TextBox ID="txtDiasCalificados" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtCalificacionObjetivos" runat="server" />
<asp:TextBox ID="txtCalificacionIndicadores" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
