<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ReporteNovedadesFltUC" %>
<asp:DropDownList ID="ddlTipoNovedad" runat="server" OnSelectedIndexChanged="ddlTipoNovedad_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlSubTipo" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:DataGrid ID="dgvNovedades" runat="server" AllowPaging="true" OnPageIndexChanged="dgvNovedades_PageIndexChanged" />
