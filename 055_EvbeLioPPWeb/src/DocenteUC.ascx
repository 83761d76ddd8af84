<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DocenteUC" %>
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:Panel ID="pnlMensajeEncabezado" runat="server" />
<asp:HiddenField ID="hdEsPortabilidad" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVinculacion_SelectedIndexChanged" />
<asp:Panel ID="pnlNuevosCampos" runat="server" />
<asp:DropDownList ID="ddlEsFallo" runat="server" />
<asp:DropDownList ID="ddlNormaVinculacion" runat="server" />
<asp:DropDownList ID="ddlRegimenPensiones" runat="server" />
<asp:DropDownList ID="ddlRegimenCesantiasFMG" runat="server" />
<asp:DropDownList ID="ddlConPasivoFMG" runat="server" />
<asp:DropDownList ID="ddlTipovinculacion" runat="server" />
<asp:DropDownList ID="ddlSituadoFiscal" runat="server" />
<asp:DropDownList ID="ddlRegimenPension" runat="server" />
<asp:DropDownList ID="ddlRegimenCesantia" runat="server" />
<asp:DropDownList ID="ddlConPasivo" runat="server" />
<asp:TextBox ID="txtCesantiasPagadas" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlMensajePie" runat="server" />
