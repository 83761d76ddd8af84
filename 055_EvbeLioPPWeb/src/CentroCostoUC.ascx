<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.CentroCostoUC" %>
<asp:TextBox ID="txtCodCentroCosto" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" AutoPostBack="true" OnTextChanged="txtCodCiudad_TextChanged" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:TextBox ID="txtCodCentroCostoPadre" runat="server" AutoPostBack="true" OnTextChanged="txtCodCentroCostoPadre_TextChanged" />
<asp:Button ID="btnCodPadre" runat="server" />
<asp:TextBox ID="txtCentroCostoPadre" runat="server" />
<asp:TextBox ID="txtCodAlterno" runat="server" />
<asp:DropDownList ID="ddlZona" runat="server">
    <asp:ListItem>(ninguno)</asp:ListItem>
    <asp:ListItem>Urbana</asp:ListItem>
    <asp:ListItem>Rural</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlArbolFormato" runat="server" />
<asp:DropDownList ID="ddlTipoCentroCosto" runat="server" />
<asp:DropDownList ID="ddlSucursal" runat="server" />
<asp:TextBox ID="txtNivel" runat="server" />
<asp:CheckBox ID="chkEsActiva" runat="server" />
<asp:CheckBox ID="chkEsGrupo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodCentroCosto" runat="server" />
