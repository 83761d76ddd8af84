<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.SolicitarPrestacionUC" %>
<asp:Label ID="lblTitulo" runat="server" />
<asp:Panel ID="pnlSolicitud" runat="server"></asp:Panel>
<asp:Label ID="lblFechaSolicitud" runat="server" />
<asp:TextBox ID="txtFechaSolicitud" runat="server" AutoPostBack="true" OnTextChanged="txtFechaSolicitud_TextChanged" />
<asp:Label ID="lblNumeroSolicitud" runat="server" />
<asp:TextBox ID="txtNumeroSolicitud" runat="server" AutoPostBack="true" OnTextChanged="txtNumeroSolicitud_TextChanged" />
<asp:Label ID="lblFechaRadicacionNURF" runat="server" />
<asp:TextBox ID="txtFechaRadicacionNURF" runat="server" AutoPostBack="true" OnTextChanged="txtFechaRadicacionNURF_TextChanged" />
<asp:Label ID="lblNumeroRadicacionNURF" runat="server" />
<asp:TextBox ID="txtNumeroRadicacionNURF" runat="server" AutoPostBack="true" OnTextChanged="txtNumeroRadicacionNURF_TextChanged" />
<asp:DropDownList ID="ddlGenericoPrestacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGenericoPrestacion_SelectedIndexChanged" />
<asp:DropDownList ID="ddlPrestacionPrincipal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPrestacionPrincipal_SelectedIndexChanged" />
<asp:DropDownList ID="ddlClasificacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtTipoVinculacion" runat="server" />
<asp:TextBox ID="txtRegimenPensiones" runat="server" />
<asp:TextBox ID="txtRegimenCesantias" runat="server" />
<asp:TextBox ID="txtConPasivo" runat="server" />
<asp:TextBox ID="txtSituadoFiscal" runat="server" />
<asp:Panel ID="pnlMotivo" runat="server"></asp:Panel>
<asp:DropDownList ID="ddlMotivoSolicitud" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMotivoSolicitud_SelectedIndexChanged" />
<asp:TextBox ID="txtMontoSolicitado" runat="server" />
<asp:DropDownList ID="ddlTipoSolicitante" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoSolicitante_SelectedIndexChanged" />
<asp:TextBox ID="txtCodSolicitante" runat="server" AutoPostBack="true" OnTextChanged="txtCodSolicitante_TextChanged" />
<asp:Button ID="btnSolicitante" runat="server" />
<asp:TextBox ID="txtSolicitante" runat="server" />
<asp:DropDownList ID="ddlTipoTercero" runat="server" />
<asp:DropDownList ID="ddlLugarNotificacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlLugarNotificacion_SelectedIndexChanged" />
<asp:TextBox ID="txtOtro" runat="server" />
<asp:TextBox ID="txtDireccion" runat="server" />
<asp:TextBox ID="txtTelefono" runat="server" />
<asp:TextBox ID="txtMovil" runat="server" />
<asp:TextBox ID="txtEmail" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" AutoPostBack="true" OnTextChanged="txtCodCiudad_TextChanged" />
<asp:Button ID="btnCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:TextBox ID="txtCodPostal" runat="server" />
<asp:TextBox ID="txtObsDatosNotificacion" runat="server" />
<asp:DropDownList ID="ddlUsuarioAsignado" runat="server" />
<asp:Label ID="lblEstadoPrestacionLabel" runat="server" />
<asp:TextBox ID="txtEstadoPrestacion" runat="server" />
<asp:LinkButton ID="lkbAgregarAnexos" runat="server" OnClick="lkbAgregarAnexos_Click" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Panel ID="pnlAnexos" runat="server"></asp:Panel>
<asp:CheckBox ID="chkMarcarTodos" runat="server" />
<asp:GridView ID="gvAnexos" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Panel ID="pnlArchivos" runat="server"></asp:Panel>
<asp:LinkButton ID="lnkAgregarArchivo" runat="server" OnClick="lnkAgregarArchivo_Click" />
<asp:TextBox ID="txtArchivos" runat="server" />
<asp:GridView ID="gvArchivos" runat="server" />
<asp:Button ID="btnGuardar" runat="server" OnClick="btnGuardar_Click" />
<asp:TextBox ID="txtIDTipoSolicitanteTercero" runat="server" />
<asp:TextBox ID="txtIDLugarNotificacionOtro" runat="server" />
<input type="hidden" id="NomAnexo" runat="server" />
<input type="file" id="inArchivo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
