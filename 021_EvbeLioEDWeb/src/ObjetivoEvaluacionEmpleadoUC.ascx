<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.ObjetivoEvaluacionEmpleadoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtObjetivo" runat="server" />
<asp:TextBox ID="txtFechaConcertacion" runat="server" />
<asp:TextBox ID="txtFechaMeta" runat="server" />
<asp:TextBox ID="txtDescMeta" runat="server" />
<asp:TextBox ID="txtMeta" runat="server" />
<asp:TextBox ID="txtPesoPorcentual" runat="server" />
<asp:TextBox ID="txtFechaCambio" runat="server" />
<asp:CheckBox ID="chkHistorico" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodObjetivo" runat="server" />
<asp:TextBox ID="txtPesoAnt" runat="server" />
