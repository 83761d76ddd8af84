<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.TercerosUC" %>
<asp:HiddenField ID="hdCodTercero" runat="server" />
<asp:HiddenField ID="hdEsEsquemaPensionado" runat="server" />
<asp:TextBox ID="txtCodTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:DropDownList ID="ddlTipoDocumento" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoDocumento_SelectedIndexChanged" />
<asp:TextBox ID="txtNit" runat="server" />
<span id="lblDV" runat="server"></span>
<asp:TextBox ID="txtDv" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlpublica" runat="server" />
<asp:DropDownList ID="ddlTipoPersona" runat="server" />
<div id="divNombreCompleto" runat="server"></div>
<asp:TextBox ID="txtPrimerNombre" runat="server" />
<asp:TextBox ID="txtSegundoNombre" runat="server" />
<asp:TextBox ID="txtPrimerApellido" runat="server" />
<asp:TextBox ID="txtSegundoApellido" runat="server" />
<asp:TextBox ID="txtCodPais" runat="server" AutoPostBack="true" OnTextChanged="txtCodPais_TextChanged" />
<asp:Button ID="btnCodPais" runat="server" />
<asp:TextBox ID="txtPais" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" AutoPostBack="true" OnTextChanged="txtCodCiudad_TextChanged" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtciudad" runat="server" />
<asp:TextBox ID="txtDireccion" runat="server" />
<asp:DropDownList ID="ddlTipoViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoViaPrincipal_SelectedIndexChanged" />
<asp:TextBox ID="txtNumTipoViaPrincipal" runat="server" AutoPostBack="true" OnTextChanged="txtNumTipoViaPrincipal_TextChanged" />
<asp:DropDownList ID="ddlLiteralViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralViaPrincipal_SelectedIndexChanged" />
<asp:DropDownList ID="ddlPrefijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPrefijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralPrefijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralPrefijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlOrientacionViaPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrientacionViaPrincipal_SelectedIndexChanged" />
<asp:TextBox ID="txtNumViaSecundaria" runat="server" AutoPostBack="true" OnTextChanged="txtNumViaSecundaria_TextChanged" />
<asp:DropDownList ID="ddlLiteralViaSecundaria" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralViaSecundaria_SelectedIndexChanged" />
<asp:DropDownList ID="ddlSufijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSufijo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlLiteralSufijo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLiteralSufijo_SelectedIndexChanged" />
<asp:TextBox ID="txtNumPlaca" runat="server" AutoPostBack="true" OnTextChanged="txtNumPlaca_TextChanged" />
<asp:DropDownList ID="ddlOrientacionViaSecundaria" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrientacionViaSecundaria_SelectedIndexChanged" />
<asp:TextBox ID="txtComplemento" runat="server" AutoPostBack="true" OnTextChanged="txtComplemento_TextChanged" />
<asp:Button ID="btnLimpiar" runat="server" OnClick="btnLimpiar_Click" />
<asp:TextBox ID="txtTelefono" runat="server" />
<asp:TextBox ID="txtCodCiudadTel" runat="server" AutoPostBack="true" OnTextChanged="txtCodCiudadTel_TextChanged" />
<asp:Button ID="btnCodCiudadTel" runat="server" />
<asp:TextBox ID="txtCiudadTel" runat="server" />
<asp:TextBox ID="txtMovil" runat="server" />
<asp:TextBox ID="txtFax" runat="server" />
<asp:TextBox ID="txtCodAlterno" runat="server" />
<asp:TextBox ID="txtSigla" runat="server" />
<asp:DropDownList ID="ddlFondo" runat="server" />
<asp:DropDownList ID="ddlJuzgado" runat="server" />
<asp:DropDownList ID="ddlOtro" runat="server" />
<asp:TextBox ID="txtCorreoElectronico" runat="server" />
<asp:TextBox ID="txtCodBanco" runat="server" AutoPostBack="true" OnTextChanged="txtCodBanco_TextChanged" />
<asp:Button ID="btnCodBanco" runat="server" />
<asp:TextBox ID="txtBanco" runat="server" />
<asp:DropDownList ID="ddlCuentaTipo" runat="server" />
<asp:TextBox ID="txtNumCuenta" runat="server" />
<asp:TextBox ID="txtCodActividad" runat="server" AutoPostBack="true" OnTextChanged="txtCodActividad_TextChanged" />
<asp:Button ID="btnCodActividad" runat="server" />
<asp:TextBox ID="txtActividad" runat="server" />
<asp:DropDownList ID="ddlModalidadPago" runat="server" />
<asp:TextBox ID="txtCodBancoSucursal" runat="server" AutoPostBack="true" OnTextChanged="txtCodBancoSucursal_TextChanged" />
<asp:Button ID="btnBancoSucursal" runat="server" />
<asp:TextBox ID="txtBancoSucursal" runat="server" />
<asp:TextBox ID="txtNumeroFondoInversion" runat="server" />
<asp:TextBox ID="txtNombreFondoInversion" runat="server" />
<asp:DropDownList ID="ddlTipoFondoInversion" runat="server" />
<asp:TextBox ID="txtPagoNit" runat="server" />
<asp:TextBox ID="txtPagoDV" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
