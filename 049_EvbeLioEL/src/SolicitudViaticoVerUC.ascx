<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.SolicitudViaticoVerUC" %>
<asp:TextBox ID="txtTipoSolicitud" runat="server" />
<asp:TextBox ID="txtModoSolicitud" runat="server" />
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
<asp:GridView ID="gvOrigenDestino" runat="server" AutoGenerateColumns="false" DataKeyNames="codciudadorigen,ciudadorigen,codciudaddestino,ciudaddestino">
  <Columns>
    <asp:BoundField DataField="CiudadOrigen" HeaderText="Origen" />
    <asp:BoundField DataField="CiudadDestino" HeaderText="Destino" />
  </Columns>
</asp:GridView>
<asp:Label ID="lblObjetoGasto" runat="server" />
<asp:TextBox ID="txtObjetoGasto" runat="server" />
<asp:Label ID="lblObjetoGastoOtro" runat="server" />
<asp:TextBox ID="txtObjetoGastoOtro" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtHoraIni" runat="server" />
<asp:TextBox ID="txtMinutosIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtHoraFin" runat="server" />
<asp:TextBox ID="txtMinutosFin" runat="server" />
<asp:TextBox ID="txtNumeroDias" runat="server" />
<asp:Label ID="lblNumeroMemorando" runat="server" />
<asp:TextBox ID="txtNumeroMemorando" runat="server" />
<asp:Panel ID="pnlAgregarTipoViatico" runat="server" />
<asp:GridView ID="gvTipoViatico" runat="server" AutoGenerateColumns="false" DataKeyNames="codtipoviatico,tipoviatico,cantidad,valor,soloida,valoradicional,total">
  <Columns>
    <asp:BoundField DataField="TipoViatico" HeaderText="Tipo viático" />
    <asp:BoundField DataField="Cantidad" HeaderText="Cantidad" />
    <asp:BoundField DataField="Valor" HeaderText="Valor" />
    <asp:BoundField DataField="ValorAdicional" HeaderText="Valor adicional" />
    <asp:BoundField DataField="Total" HeaderText="Total" />
  </Columns>
</asp:GridView>
<asp:Panel ID="pnlTipoRubro" runat="server" />
<asp:TextBox ID="txtTipoRubro" runat="server" />
<asp:Label ID="lblNumeroCDP" runat="server" />
<asp:TextBox ID="txtNumeroCDP" runat="server" />
<asp:Label ID="lblRutaTerrestre" runat="server" />
<asp:TextBox ID="txtRutaTerrestre" runat="server" />
<asp:Label ID="lblValorDia" runat="server" />
<asp:TextBox ID="txtValorDia" runat="server" />
<asp:TextBox ID="txtTotalViatico" runat="server" />
<asp:Panel ID="pnlGastosReconocidos" runat="server" />
<asp:ListBox ID="lstGastoAsignado" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
