<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.SubProgramaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:DataGrid ID="dgSubProgramaFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtCodIcfes" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:TextBox ID="txtLugar" runat="server" />
<asp:TextBox ID="txtCodPrograma" runat="server" />
<asp:Button ID="btnCodPrograma" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
