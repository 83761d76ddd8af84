<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.CentroCostoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodCentroCosto" runat="server" AutoPostBack="true" OnTextChanged="txtCodCentroCosto_TextChanged" />
<asp:Button ID="btnCodCentroCosto" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:DropDownList ID="ddlActivo" runat="server">
    <asp:ListItem>(Todos)</asp:ListItem>
    <asp:ListItem>Activo</asp:ListItem>
    <asp:ListItem>Inactivo</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlZona" runat="server">
    <asp:ListItem>(Todos)</asp:ListItem>
    <asp:ListItem>Urbana</asp:ListItem>
    <asp:ListItem>Rural</asp:ListItem>
</asp:DropDownList>
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
