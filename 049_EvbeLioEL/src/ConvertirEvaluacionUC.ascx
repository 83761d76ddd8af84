<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ConvertirEvaluacionUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEstadoEval" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:Label ID="lblTipo" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:Label ID="lblFechaCorte" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" OnTextChanged="txtFechaCorte_TextChanged" AutoPostBack="true" />
<asp:Label ID="lblMotivo" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionMotivo" runat="server" />
<asp:Label ID="lblFechaIni" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Label ID="lblFechaFin" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" OnTextChanged="txtFechaFin_TextChanged" AutoPostBack="true" />
<asp:Label ID="lblDias" runat="server" />
<asp:TextBox ID="txtDias" runat="server" />
<asp:Label ID="lblEstado" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
