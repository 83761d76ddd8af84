<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoSeguimientoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
