<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.OcurrenciaHistoriaFltUC" %>
<%@ Register TagPrefix="eo" TagName="OpcionesFiltroUC" Src="~/HG/OpcionesFiltro.ascx" %>
<asp:DropDownList ID="ddlCargoTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCargoTipo_SelectedIndexChanged" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:DropDownList ID="ddlEstadoOcurrencia" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" AutoPostBack="true" OnTextChanged="txtCodOcurrencia_TextChanged" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" AutoPostBack="true" OnTextChanged="txtCodCargoEmpresa_TextChanged" />
<asp:Button ID="btnCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" AutoPostBack="true" OnTextChanged="txtCodDependencia_TextChanged" />
<asp:Button ID="btnDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Panel ID="pnlNivelDependencias" runat="server" />
<asp:Label ID="lblDependenciaNivel1" runat="server" />
<asp:ListBox ID="lstDependenciaTipoNivel1" runat="server" />
<asp:Label ID="lblDependenciaNivel2" runat="server" />
<asp:TextBox ID="txtCodDependenciaNivel2" runat="server" AutoPostBack="true" OnTextChanged="txtCodDependenciaNivel2_TextChanged" />
<asp:Button ID="btnDependenciaNivel2" runat="server" />
<asp:TextBox ID="txtDependenciaNivel2" runat="server" />
<asp:Panel ID="pnlSede" runat="server" />
<asp:Label ID="lblDependenciaNivel3" runat="server" />
<asp:TextBox ID="txtCodDependenciaNivel3" runat="server" AutoPostBack="true" OnTextChanged="txtCodDependenciaNivel3_TextChanged" />
<asp:Button ID="btnDependenciaNivel3" runat="server" />
<asp:TextBox ID="txtDependenciaNivel3" runat="server" />
<asp:Panel ID="pnlInfoDocentes" runat="server" />
<asp:Label ID="lblDependenciaNivel4" runat="server" />
<asp:ListBox ID="lstDependenciaTipoNivel4" runat="server" />
<asp:ListBox ID="lstProyecto" runat="server" />
<asp:ListBox ID="lstTurno" runat="server" />
<asp:ListBox ID="lstNivelDicta" runat="server" />
<asp:Panel ID="pnlInfoAdministrativos" runat="server" />
<asp:DropDownList ID="ddlGrado" runat="server" />
<asp:ListBox ID="lstCargoNivel" runat="server" />
<asp:ListBox ID="lstFuncion" runat="server" />
<asp:DropDownList ID="ddlReservada" runat="server" />
<asp:DropDownList ID="ddlOcupacionFutura" runat="server" />
<asp:Panel ID="pnlEstadoVaciones" runat="server" />
<asp:DropDownList ID="ddlVacTempProrroga" runat="server" />
<asp:DropDownList ID="ddlVacDefContinuidad" runat="server" />
<asp:Panel ID="pnlCamposOcultos" runat="server" />
<asp:TextBox ID="txtOpcionesDependenciaNivel1" runat="server" />
<asp:TextBox ID="txtOpcionesDependenciaNivel2" runat="server" />
<asp:TextBox ID="txtOpcionesDependenciaNivel3" runat="server" />
<asp:TextBox ID="txtOpcionesDependenciaNivel4" runat="server" />
<eo:OpcionesFiltroUC ID="opcionesFiltroUC" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgOcurrenciaHistoria" runat="server" AllowPaging="true" OnEditCommand="dgOcurrenciaHistoria_EditCommand" OnPageIndexChanged="dgOcurrenciaHistoria_PageIndexChanged">
    <Columns><asp:EditCommandColumn EditText="Seleccionar" /></Columns>
</asp:DataGrid>
