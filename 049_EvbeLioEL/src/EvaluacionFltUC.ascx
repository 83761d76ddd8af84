<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionFltUC1" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" AutoPostBack="true" OnTextChanged="txtCodEvaluacion_TextChanged" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlEvaluacionClase_SelectedIndexChanged" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtDesde" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionFlt" runat="server" AllowPaging="true" OnPageIndexChanged="dgEvaluacionFlt_PageIndexChanged" />
