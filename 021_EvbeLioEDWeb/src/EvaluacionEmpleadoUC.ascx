<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoUC" %>
<asp:TextBox ID="txtEvaluador" runat="server" />
<asp:TextBox ID="txtPuntosFuertes" runat="server" />
<asp:TextBox ID="txtPuntosDebiles" runat="server" />
<asp:CheckBox ID="chkRecursoReposicion" runat="server" />
<asp:CheckBox ID="chkRecursoApelacion" runat="server" />
<asp:TextBox ID="txtRecomendaciones" runat="server" />
<asp:TextBox ID="txtResultadoFinal" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEvaluador" runat="server" />
<asp:TextBox ID="txtCodEvaluador" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodIndicador" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
