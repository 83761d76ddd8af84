<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoRecursoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtNumeroRadicacion" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:TextBox ID="txtCodCiudadRadicacion" runat="server" OnTextChanged="txtCodCiudadRadicacion_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodCiudadRadicacion" runat="server" />
<asp:TextBox ID="txtCiudadRadicacion" runat="server" />
<asp:TextBox ID="txtFechaRadicacion" runat="server" />
<asp:DropDownList ID="ddlResultado" runat="server" />
<asp:TextBox ID="txtCodCiudadResultado" runat="server" OnTextChanged="txtCodCiudadResultado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodCiudadResultado" runat="server" />
<asp:TextBox ID="txtCiudadResultado" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:TextBox ID="txtDecision" runat="server" />
<asp:Panel ID="pnlFechaDecisionMotivacion" runat="server"></asp:Panel>
<asp:TextBox ID="txtFechaDecision" runat="server" />
<asp:TextBox ID="txtMotivacion" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
