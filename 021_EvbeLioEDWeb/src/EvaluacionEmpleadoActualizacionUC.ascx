<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoActualizacionUC" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" OnTextChanged="txtCodEvaluacion_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnEjecutar" runat="server" OnClick="btnEjecutar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:GridView ID="gvEmpleados" runat="server" OnRowCommand="gvEmpleados_RowCommand" />
