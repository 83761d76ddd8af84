<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.FamiliarUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodParentesco" runat="server" />
<asp:DropDownList ID="ddlTipoDocumento" runat="server" />
<asp:TextBox ID="txtNumDoc" runat="server" />
<asp:DropDownList ID="ddlGrupoSanguineo" runat="server" />
<asp:TextBox ID="txtCodCiudadNacimiento" runat="server" />
<asp:Button ID="btnCodCiudadNacimiento" runat="server" />
<asp:TextBox ID="txtCiudadNacimiento" runat="server" />
<asp:TextBox ID="txtCodCiudadResidencia" runat="server" />
<asp:Button ID="btnCodCiudadResidencia" runat="server" />
<asp:TextBox ID="txtCiudadResidencia" runat="server" />
<asp:TextBox ID="txtDireccion" runat="server" />
<asp:TextBox ID="txtFechaNacimiento" runat="server" />
<asp:TextBox ID="txtTelefono" runat="server" />
<asp:TextBox ID="txtEMail" runat="server" />
<asp:CheckBox ID="chkDependencia" runat="server" />
<asp:CheckBox ID="chkSubsidio" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtConsecutivo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtNombre2" runat="server" AutoPostBack="true" OnTextChanged="txtNombre2_TextChanged" />
<asp:TextBox ID="txtNombre1" runat="server" AutoPostBack="true" OnTextChanged="txtNombre1_TextChanged" />
<asp:TextBox ID="txtApellido2" runat="server" AutoPostBack="true" OnTextChanged="txtApellido2_TextChanged" />
<asp:TextBox ID="txtApellido1" runat="server" AutoPostBack="true" OnTextChanged="txtApellido1_TextChanged" />
<asp:TextBox ID="Textbox1" runat="server" />
<asp:Button ID="Button1" runat="server" />
<asp:TextBox ID="Textbox2" runat="server" />
<asp:TextBox ID="txtCodConceptoUPC" runat="server" />
<asp:Button ID="btnConceptoUPC" runat="server" />
<asp:TextBox ID="txtConceptoUPC" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdConsecutivo" runat="server" />
<asp:TextBox ID="txtContactoEmergencia" runat="server" />
<asp:Panel ID="pnlMensajeEncabezado" runat="server" />
<asp:HiddenField ID="hdEsPortabilidad" runat="server" />
<asp:Panel ID="pnlMensajePie" runat="server" />
<asp:DropDownList ID="ddlTipoViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoViaPrincipal_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralViaPrincipal_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralPrefijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralPrefijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralViaSecundaria" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralViaSecundaria_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralSufijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralSufijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlPrefijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPrefijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlSufijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSufijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlOrientacionViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrientacionViaPrincipal_SelectedIndexChanged" />
<asp:DropDownList ID="ddlOrientacionViaSecundaria" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrientacionViaSecundaria_SelectedIndexChanged" />
<asp:TextBox ID="txtNumTipoViaPrincipal" runat="server" AutoPostBack="true" OnTextChanged="txtNumTipoViaPrincipal_TextChanged" />
<asp:TextBox ID="txtNumViaSecundaria" runat="server" AutoPostBack="true" OnTextChanged="txtNumViaSecundaria_TextChanged" />
<asp:TextBox ID="txtComplemento" runat="server" AutoPostBack="true" OnTextChanged="txtComplemento_TextChanged" />
<asp:Button ID="btnLimpiar" runat="server" OnClick="btnLimpiar_Click" />
<asp:TextBox ID="txtNumPlaca" runat="server" AutoPostBack="true" OnTextChanged="txtNumPlaca_TextChanged" />
<asp:HiddenField ID="sDireccion" runat="server" />
<asp:CheckBox ID="chkContactoEmergencia" runat="server" AutoPostBack="true" OnCheckedChanged="chkContactoEmergencia_CheckedChanged" />
<asp:Label ID="lblDireccion" runat="server" />
<asp:Label ID="lblTelefono" runat="server" />
<asp:Label ID="lblCorreoElectronico" runat="server" />
<asp:DropDownList ID="ddlTipoDiscapacidad" runat="server" />
<asp:DropDownList ID="ddlGradoDiscapacidad" runat="server" />
<asp:TextBox ID="txtCondicionEspecial" runat="server" />
<asp:Button ID="btnCodPrepagada" runat="server" />
<asp:TextBox ID="txtCodPrepagada" runat="server" />
<asp:TextBox ID="txtPrepagada" runat="server" />
<asp:CheckBox ID="chkPrepagada" runat="server" AutoPostBack="true" OnCheckedChanged="chkBeneficioPrepagada_CheckedChanged" />
<asp:TextBox ID="txtPrepagadaFechaIni" runat="server" />
<asp:TextBox ID="txtPrepagadaFechaFin" runat="server" />
<asp:TextBox ID="txtDepTributarioFechaIni" runat="server" />
<asp:TextBox ID="txtDepTributarioFechaFin" runat="server" />
<asp:CheckBox ID="CheckDepTributario" runat="server" />
<asp:Label ID="lblDepTributarioFechaFin" runat="server" />
<asp:Label ID="lblDepTributarioFechaIni" runat="server" />
