<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEvidencias" %>
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEvidencia" runat="server" OnTextChanged="txtCodEvidencia_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvidencia" runat="server" />
<asp:TextBox ID="txtEvidencia" runat="server" />
<asp:DropDownList ID="ddlTipoEvidencia" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Label ID="lblmensaje" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoFlt" runat="server" AllowPaging="true" OnPageIndexChanged="dgEvaluacionEmpleadoFlt_PageIndexChanged" OnItemDataBound="dgEvaluacionEmpleadoFlt_ItemDataBound" />
