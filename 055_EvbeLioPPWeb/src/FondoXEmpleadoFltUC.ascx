<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.FondoXEmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodFondoTipo" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtCodFondo" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodFondo" runat="server" />
<asp:TextBox ID="txtFondo" runat="server" />
<asp:TextBox ID="txtFechaAfiliacion" runat="server" />
<asp:DropDownList ID="ddlNovedadTipo" runat="server">
    <asp:ListItem Value=""></asp:ListItem>
    <asp:ListItem Value="1">1</asp:ListItem>
    <asp:ListItem Value="2">2</asp:ListItem>
</asp:DropDownList>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
