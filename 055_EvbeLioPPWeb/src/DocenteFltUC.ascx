<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DocenteFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:DropDownList ID="ddlRegimenPension" runat="server" />
<asp:DropDownList ID="ddlRegimenCesantia" runat="server" />
<asp:DropDownList ID="ddlRegimenCesantiasFM" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
