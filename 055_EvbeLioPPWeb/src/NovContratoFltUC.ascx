<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.NovContratoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtFechaOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server">
    <asp:ListItem Value="(todo)">(todo)</asp:ListItem>
</asp:DropDownList>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
