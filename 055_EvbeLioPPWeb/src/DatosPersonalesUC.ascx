<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DatosPersonalesUC" %>
<asp:CheckBox ID="Exportar" runat="server" />
<div id="liNovedadesAdmin" runat="server"></div>
<div id="liUbicaciones" runat="server"></div>
<asp:Label ID="lblNombre" runat="server" />
<asp:TextBox ID="txtNombre" runat="server" />
<asp:Label ID="lblDocumento" runat="server" />
<asp:TextBox ID="txtDocumento" runat="server" />
<asp:Label ID="lblFechaNacimiento" runat="server" />
<asp:TextBox ID="txtFechaNacimiento" runat="server" />
<asp:Label ID="lblGrupoSanguineo" runat="server" />
<asp:TextBox ID="txtGrupoSanguineo" runat="server" />
<asp:Label ID="lblTelefono" runat="server" />
<asp:TextBox ID="txtTelefono" runat="server" />
<asp:Label ID="lblMovil" runat="server" />
<asp:TextBox ID="txtMovil" runat="server" />
<asp:Image ID="imgPerfil" runat="server" />
<asp:Label ID="lblDireccion" runat="server" />
<asp:TextBox ID="txtDireccion" runat="server" />
<asp:Label ID="lblCiudadR" runat="server" />
<asp:TextBox ID="txtCiudadR" runat="server" />
<asp:Label ID="lblContacto" runat="server" />
<asp:TextBox ID="txtContacto" runat="server" />
<asp:Label ID="lblTelefonoContacto" runat="server" />
<asp:TextBox ID="txtTelefonoContacto" runat="server" />
<asp:Label ID="lblEstado" runat="server" />
<asp:TextBox ID="txtEstado" runat="server" />
<asp:Label ID="lblFechaIngreso" runat="server" />
<asp:TextBox ID="txtFechaIngreso" runat="server" />
<asp:Label ID="lblFechaRetiro" runat="server" />
<asp:TextBox ID="txtFechaRetiro" runat="server" />
<asp:Label ID="lblNivelContratacion" runat="server" />
<asp:TextBox ID="txtNivelContratacion" runat="server" />
<asp:Label ID="lblTipoContrato" runat="server" />
<asp:TextBox ID="txtTipoContrato" runat="server" />
<asp:Label ID="lblEsquema" runat="server" />
<asp:TextBox ID="txtEsquema" runat="server" />
<asp:Label ID="lblArea" runat="server" />
<asp:TextBox ID="txtArea" runat="server" />
<asp:Label ID="lblCentroCosto" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:Label ID="lblDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Label ID="lblCargo" runat="server" />
<asp:TextBox ID="txtCargo" runat="server" />
<asp:Label ID="lblGrado" runat="server" />
<asp:TextBox ID="txtGrado" runat="server" />
<asp:Label ID="lblBasico" runat="server" />
<asp:TextBox ID="txtBasico" runat="server" />
<asp:Label ID="lblCargoEncargo" runat="server" />
<asp:TextBox ID="txtCargoencargo" runat="server" />
<asp:Label ID="lblGradoEncargo" runat="server" />
<asp:TextBox ID="txtGradoencargo" runat="server" />
<asp:Label ID="lblBasicoencargo" runat="server" />
<asp:TextBox ID="txtBasicoEncargo" runat="server" />
<asp:Label ID="lblCentroCostoEncargo" runat="server" />
<asp:TextBox ID="txtCentroCostoEncargo" runat="server" />
<asp:Label ID="lblDependenciaEncargo" runat="server" />
<asp:TextBox ID="txtDependenciaEncargo" runat="server" />
<asp:DataGrid ID="dgAfiliaciones" runat="server" />
<asp:Label ID="lblTipoCotizante" runat="server" />
<asp:TextBox ID="txtTipoCotizante" runat="server" />
<asp:Label ID="lblSubTipoCotizante" runat="server" />
<asp:TextBox ID="txtSubTipoCotizante" runat="server" />
<asp:Label ID="lblPorcentaje" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:Label ID="lblProcedimiento" runat="server" />
<asp:TextBox ID="txtProcedimiento" runat="server" />
<asp:DataGrid ID="dgDatosTributarios" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVinculacion_SelectedIndexChanged" />
<asp:LinkButton ID="btnExportar" runat="server" OnClick="btnExportar_Click" />
<asp:TextBox ID="txtFechaInicio" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:LinkButton ID="btnFiltrar" runat="server" OnClick="btnFiltrar_Click" />
<asp:Label ID="lblUbicacionesError" runat="server" />
<%-- the code calls updVinculacion.Update(), and the host page (Default.aspx) holds no ScriptManager --%>
<asp:ScriptManager ID="smDatosPersonales" runat="server" />
<asp:UpdatePanel ID="updVinculacion" runat="server" UpdateMode="Conditional">
  <ContentTemplate>
    <asp:Literal ID="litMensajes" runat="server" />
    <asp:GridView ID="gvNovedades" runat="server" />
    <asp:GridView ID="gvUbicaciones" runat="server" />
  </ContentTemplate>
</asp:UpdatePanel>
