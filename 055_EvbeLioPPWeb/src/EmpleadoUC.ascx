<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.EmpleadoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtNombre1" runat="server" />
<asp:TextBox ID="txtNombre2" runat="server" />
<asp:TextBox ID="txtApellido1" runat="server" />
<asp:TextBox ID="txtApellido2" runat="server" />
<asp:DropDownList ID="ddlCodTipoDocumento" runat="server" />
<asp:TextBox ID="txtNumDocumento" runat="server" />
<asp:DropDownList ID="ddlCodEstadoEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodGeneroEmpleado" runat="server" />
<asp:Label ID="lblCodGenero" runat="server" />
<asp:TextBox ID="txtCodCiudadExpedicion" runat="server" />
<asp:Button ID="btnCodCiudadExpedicion" runat="server" />
<asp:TextBox ID="txtCiudadExpedicion" runat="server" />
<asp:TextBox ID="txtCodCiudadNacimiento" runat="server" />
<asp:Button ID="btnCodCiudadNacimiento" runat="server" />
<asp:TextBox ID="txtCiudadNacimiento" runat="server" />
<asp:TextBox ID="txtFechaNacimiento" runat="server" />
<asp:TextBox ID="txtTelefono" runat="server" />
<asp:TextBox ID="txtDireccion" runat="server" />
<asp:TextBox ID="txtCodCiudadResidencia" runat="server" />
<asp:Button ID="btnCodCiudadResidencia" runat="server" />
<asp:TextBox ID="txtCiudadResidencia" runat="server" />
<asp:TextBox ID="txtCodPaisNacionalidad" runat="server" />
<asp:Button ID="btnCodPaisNacionalidad" runat="server" />
<asp:TextBox ID="txtPaisNacionalidad" runat="server" />
<asp:TextBox ID="txtCodProfesion" runat="server" />
<asp:Button ID="btnCodProfesion" runat="server" />
<asp:TextBox ID="txtProfesion" runat="server" />
<asp:Label ID="lblProfesion" runat="server" />
<asp:DropDownList ID="ddlSexo" runat="server" />
<asp:DropDownList ID="ddlCodEstadoCivil" runat="server" />
<asp:DropDownList ID="ddlGrupoSanguineo" runat="server" />
<asp:TextBox ID="txtCodEtnia" runat="server" />
<asp:Button ID="btnCodEtnia" runat="server" />
<asp:DropDownList ID="ddlCodAccesoGrupo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblNivelEducacion" runat="server" />
<asp:Label ID="lblEmailPersonal" runat="server" />
<asp:TextBox ID="txtLibreta" runat="server" />
<asp:TextBox ID="txtLibretaClase" runat="server" />
<asp:TextBox ID="txtDistrito" runat="server" />
<asp:TextBox ID="txtEMail" runat="server" />
<asp:TextBox ID="txtEMailPersonal" runat="server" />
<asp:TextBox ID="txtEtnia" runat="server" />
<asp:Label ID="lblEtnia" runat="server" />
<asp:TextBox ID="txtFechaExpedicionDocumento" runat="server" />
<asp:Label ID="lblFechaExpedicionDocumento" runat="server" />
<asp:DropDownList ID="ddlTipoViaPrincipal" runat="server" OnSelectedIndexChanged="ddlTipoViaPrincipal_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlLiteralViaPrincipal" runat="server" OnSelectedIndexChanged="ddlLiteralViaPrincipal_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlLiteralPrefijo" runat="server" OnSelectedIndexChanged="ddlLiteralPrefijo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlLiteralViaSecundaria" runat="server" OnSelectedIndexChanged="ddlLiteralViaSecundaria_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlLiteralSufijo" runat="server" OnSelectedIndexChanged="ddlLiteralSufijo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlPrefijo" runat="server" OnSelectedIndexChanged="ddlPrefijo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlSufijo" runat="server" OnSelectedIndexChanged="ddlSufijo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlOrientacionViaPrincipal" runat="server" OnSelectedIndexChanged="ddlOrientacionViaPrincipal_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlOrientacionViaSecundaria" runat="server" OnSelectedIndexChanged="ddlOrientacionViaSecundaria_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtNumTipoViaPrincipal" runat="server" OnTextChanged="txtNumTipoViaPrincipal_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtNumPlaca" runat="server" OnTextChanged="txtNumPlaca_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtNumViaSecundaria" runat="server" OnTextChanged="txtNumViaSecundaria_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtComplemento" runat="server" OnTextChanged="txtComplemento_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodActividad" runat="server" />
<asp:TextBox ID="txtCodActividad" runat="server" OnTextChanged="txtCodActividad_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtActividad" runat="server" />
<asp:LinkButton ID="btnLimpiar" runat="server" />
<asp:Button ID="btnCorreo" runat="server" />
<asp:Label ID="lblMovil" runat="server" />
<asp:Panel ID="pnlClaveUsuario" runat="server" />
<asp:Panel ID="PnlGrupoEmpleado" runat="server" />
<asp:TextBox ID="txtClaveUsuario" runat="server" />
<asp:Panel ID="pnlbtnCorreo" runat="server" />
<asp:HiddenField ID="hdCorreoPersonal" runat="server" />
<asp:HiddenField ID="hdCorreo" runat="server" />
<asp:HiddenField ID="hdModo" runat="server" />
<asp:HiddenField ID="hdValidaEnvioClave" runat="server" />
<asp:HiddenField ID="hdClave" runat="server" />
<asp:HiddenField ID="hdEstado" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:Panel ID="pnlMensajeEncabezado" runat="server" />
<asp:HiddenField ID="hdEsPortabilidad" runat="server" />
<asp:Panel ID="pnlMensajePie" runat="server" />
<asp:CheckBox ID="chkCabezaHogar" runat="server" OnCheckedChanged="chkCabezaHogar_CheckedChanged" AutoPostBack="true" />
<asp:CheckBox ID="chkRegistraduria" runat="server" />
<asp:DropDownList ID="ddlTipoDiscapacidad" runat="server" />
<asp:DropDownList ID="ddlSubTipoDiscapacidad" runat="server" />
<asp:TextBox ID="txtObservacion" runat="server" />
<asp:TextBox ID="txtFechaCabezaDeFamilia" runat="server" />
<asp:TextBox ID="txtFechaGenero" runat="server" />
<asp:TextBox ID="txtFechaTipoDiscapacidad" runat="server" />
<asp:TextBox ID="txtFechaDiscapacidad" runat="server" />
<asp:TextBox ID="txtFechaRegistro" runat="server" />
<input type="file" id="inFileRegistraduria" runat="server" />
<asp:Label ID="lblDocumentoRegistraduria" runat="server" />
<asp:Label ID="lblInFileRegistraduria" runat="server" />
<asp:LinkButton ID="btnDescargar" runat="server" OnClick="btnDescargar_Click" />
<asp:TextBox ID="txtMovil" runat="server" />
<asp:DropDownList ID="ddlCodNivelEducacion" runat="server" />
<asp:Label ID="lblOtrosDocumentos" runat="server" />
<asp:Button ID="btnCodGrupo" runat="server" />
<asp:TextBox ID="txtCodGrupo" runat="server" OnTextChanged="txtCodGrupo_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtGrupo" runat="server" />
<asp:HiddenField ID="hdCodGrupo" runat="server" />
