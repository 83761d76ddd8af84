<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionPorCompromisosFltUC" %>
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" OnSelectedIndexChanged="ddlCodEvaluacion_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCodEmpleadoEvaluador" runat="server" />
<asp:Button ID="btnCodEmpleadoEvaluador" runat="server" />
<asp:TextBox ID="txtEmpleadoEvaluador" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionMotivo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleado2Flt" runat="server" AllowPaging="true" OnPageIndexChanged="dgEvaluacionEmpleado2Flt_PageIndexChanged" OnItemDataBound="dgEvaluacionEmpleado2Flt_ItemDataBound" />
