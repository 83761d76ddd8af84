<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoEvidenciaUC" %>
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" OnTextChanged="txtCodEvaluacion_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtEvidencia" runat="server" />
<asp:Panel ID="pnlLugarEvidenciaObservaciones" runat="server"></asp:Panel>
<asp:TextBox ID="txtLugarEvidencia" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:TextBox ID="txtCodAporta" runat="server" OnTextChanged="txtCodAporta_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnAporta" runat="server" />
<asp:TextBox ID="txtAporta" runat="server" />
<asp:TextBox ID="txtCodTipo" runat="server" OnTextChanged="txtCodTipo_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodTipo" runat="server" />
<asp:TextBox ID="txtTipo" runat="server" />
<asp:TextBox ID="txtFechaInclusion" runat="server" OnTextChanged="txtFechaInclusion_TextChanged" AutoPostBack="true" />
<asp:Label ID="lblContinuarInsertando" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoCompromisoEvidencia" runat="server" OnItemCommand="dgEvaluacionEmpleadoCompromisoEvidencia_ItemCommand" />
