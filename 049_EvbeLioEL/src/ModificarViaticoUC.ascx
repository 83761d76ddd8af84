<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ModificarViaticoUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<ajaxToolkit:CalendarExtender ID="CaltxtFechaIni" runat="server" />
<ajaxToolkit:CalendarExtender ID="CaltxtFechaFin" runat="server" />
<asp:DropDownList ID="ddlTipoSolicitud" runat="server" />
<asp:DropDownList ID="ddlModoSolicitud" runat="server" OnSelectedIndexChanged="ddlModoSolicitud_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlInfoEmpleado" runat="server" />
<asp:TextBox ID="txtFechaNacimiento" runat="server" />
<asp:TextBox ID="txtGrado" runat="server" />
<asp:Label ID="lblBasico" runat="server" />
<asp:TextBox ID="txtBasico" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:TextBox ID="txtCargo" runat="server" />
<asp:TextBox ID="txtNumeroCelular" runat="server" />
<asp:Label ID="lblFechaIniContrato" runat="server" />
<asp:TextBox ID="txtFechaIniContrato" runat="server" />
<asp:Label ID="lblFechaFinContrato" runat="server" />
<asp:TextBox ID="txtFechaFinContrato" runat="server" />
<asp:Label ID="lblNumeroContrato" runat="server" />
<asp:TextBox ID="txtNumeroContrato" runat="server" />
<asp:Panel ID="pnlAgregarOrigenDestino" runat="server" />
<asp:Button ID="btnOrigenDestino" runat="server" Text="OrigenDestino" OnClick="btnOrigenDestino_Click" />
<asp:GridView ID="gvOrigenDestino" runat="server" AutoGenerateColumns="false" DataKeyNames="codciudadorigen,ciudadorigen,codciudaddestino,ciudaddestino" OnRowCommand="gvOrigenDestino_RowCommand">
  <Columns>
    <asp:BoundField DataField="CiudadOrigen" HeaderText="Origen" />
    <asp:BoundField DataField="CiudadDestino" HeaderText="Destino" />
    <asp:ButtonField CommandName="Eliminar" Text="Eliminar" />
  </Columns>
</asp:GridView>
<asp:Panel ID="pnlOrigenDestino" runat="server" />
<asp:DropDownList ID="ddlPaisOrigen" runat="server" OnSelectedIndexChanged="ddlPaisOrigen_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlDepartamentoOrigen" runat="server" OnSelectedIndexChanged="ddlDepartamentoOrigen_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlCiudadOrigen" runat="server" />
<asp:DropDownList ID="ddlPaisDestino" runat="server" OnSelectedIndexChanged="ddlPaisDestino_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlDepartamentoDestino" runat="server" OnSelectedIndexChanged="ddlDepartamentoDestino_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlCiudadDestino" runat="server" />
<asp:Button ID="btnCancelarOrigenDestino" runat="server" Text="CancelarOrigenDestino" OnClick="btnCancelarOrigenDestino_Click" />
<asp:Button ID="btnAgregarOrigenDestino" runat="server" Text="AgregarOrigenDestino" OnClick="btnAgregarOrigenDestino_Click" />
<asp:Label ID="lblObjetoGasto" runat="server" />
<asp:DropDownList ID="ddlObjetoGasto" runat="server" OnSelectedIndexChanged="ddlObjetoGasto_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblObjetoGastoOtro" runat="server" />
<asp:TextBox ID="txtObjetoGastoOtro" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" OnTextChanged="txtFechaIni_TextChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlHoraIni" runat="server" />
<asp:DropDownList ID="ddlMinutosIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" OnTextChanged="txtFechaFin_TextChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlHoraFin" runat="server" />
<asp:DropDownList ID="ddlMinutosFin" runat="server" />
<asp:TextBox ID="txtNumeroDias" runat="server" />
<asp:Label ID="lblNumeroMemorando" runat="server" />
<asp:TextBox ID="txtNumeroMemorando" runat="server" />
<asp:Panel ID="pnlAgregarTipoViatico" runat="server" />
<asp:LinkButton ID="btnTipoViatico" runat="server" Text="TipoViatico" OnClick="btnTipoViatico_Click" />
<asp:GridView ID="gvTipoViatico" runat="server" AutoGenerateColumns="false" DataKeyNames="codtipoviatico,tipoviatico,cantidad,valor,soloida,valoradicional,total" OnRowCommand="gvTipoViatico_RowCommand">
  <Columns>
    <asp:BoundField DataField="TipoViatico" HeaderText="Tipo viático" />
    <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
    <asp:BoundField DataField="Valor" HeaderText="Valor" />
    <asp:BoundField DataField="ValorAdicional" HeaderText="Valor adicional" />
    <asp:BoundField DataField="Total" HeaderText="Total" />
    <asp:ButtonField CommandName="Eliminar" Text="Eliminar" />
  </Columns>
</asp:GridView>
<asp:Panel ID="pnlTipoViatico" runat="server" />
<asp:DropDownList ID="ddlTipoViatico" runat="server" OnSelectedIndexChanged="ddlTipoViatico_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlSubTipoViatico" runat="server" OnSelectedIndexChanged="ddlSubTipoViatico_SelectedIndexChanged" AutoPostBack="true" />
<asp:Panel ID="pnlTVCantidad" runat="server" />
<asp:TextBox ID="txtTVCantidad" runat="server" OnTextChanged="txtTVCantidad_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlTVValor" runat="server" />
<asp:TextBox ID="txtTVValor" runat="server" OnTextChanged="txtTVValor_TextChanged" AutoPostBack="true" />
<asp:CheckBox ID="chkVTSoloIda" runat="server" OnCheckedChanged="chkVTSoloIda_CheckedChanged" AutoPostBack="true" />
<asp:Panel ID="pnlTVValorAdicional" runat="server" />
<asp:TextBox ID="txtTVValorAdicional" runat="server" OnTextChanged="txtTVValorAdicional_TextChanged" AutoPostBack="true" />
<asp:Panel ID="pnlTVTotal" runat="server" />
<asp:TextBox ID="txtTVTotal" runat="server" />
<asp:Button ID="btnCancelarTipoViatico" runat="server" Text="CancelarTipoViatico" OnClick="btnCancelarTipoViatico_Click" />
<asp:Button ID="btnAgregarTipoViatico" runat="server" Text="AgregarTipoViatico" OnClick="btnAgregarTipoViatico_Click" />
<asp:Panel ID="pnlTipoRubro" runat="server" />
<asp:DropDownList ID="ddlTipoRubro" runat="server" OnSelectedIndexChanged="ddlTipoRubro_SelectedIndexChanged" AutoPostBack="true" />
<asp:Label ID="lblNumeroCDP" runat="server" />
<asp:TextBox ID="txtNumeroCDP" runat="server" />
<asp:Label ID="lblRutaTerrestre" runat="server" />
<asp:TextBox ID="txtRutaTerrestre" runat="server" />
<asp:Label ID="lblValorDia" runat="server" />
<asp:TextBox ID="txtValorDia" runat="server" />
<asp:TextBox ID="txtTotalViatico" runat="server" />
<asp:Panel ID="pnlGastosReconocidos" runat="server" />
<asp:ListBox ID="lstGasto" runat="server" />
<asp:Button ID="btnAdicionar" runat="server" Text="Adicionar" OnClick="btnAdicionar_Click" />
<asp:Button ID="btnEliminar" runat="server" Text="Eliminar" OnClick="btnEliminar_Click" />
<asp:ListBox ID="lstGastoAsignado" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:TextBox ID="txtCodCiudadUbicacionLaboral" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
