<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionAdministrativosFltUC" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" OnTextChanged="txtCodEvaluacion_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" OnSelectedIndexChanged="ddlEvaluacionClase_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtDesde" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionFlt" runat="server" AllowPaging="true" OnCancelCommand="dgEvaluacionFlt_CancelCommand" OnItemCommand="dgEvaluacionFlt_ItemCommand" OnItemDataBound="dgEvaluacionFlt_ItemDataBound" OnEditCommand="dgEvaluacionFlt_EditCommand" OnDeleteCommand="dgEvaluacionFlt_DeleteCommand" OnPageIndexChanged="dgEvaluacionFlt_PageIndexChanged" />
