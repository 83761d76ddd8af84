<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.PrepensionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DataGrid ID="dgPrepensionFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtDesde" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
<asp:DropDownList ID="ddlCodPrepensionEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodPensionTipo" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
