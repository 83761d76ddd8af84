<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ActividadFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DataGrid ID="dgActividadFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodActividadTipo" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DropDownList ID="ddlModalidad" runat="server" />
<asp:TextBox ID="TxtCodActividad" runat="server" />
<asp:Button ID="BtnActividad" runat="server" />
<asp:TextBox ID="TxtActividad" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
