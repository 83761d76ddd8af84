<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionCambioMasivoEvaluadorUC" %>
<asp:DropDownList ID="ddlEvaluacion" runat="server" OnSelectedIndexChanged="ddlEvaluacion_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCodDependencia" runat="server" OnTextChanged="txtCodDependencia_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlMotivoCambio" runat="server" />
<asp:TextBox ID="txtFechaCambio" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
