<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ProgramaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DataGrid ID="dgProgramaFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnBuscar" runat="server" />
<asp:DropDownList ID="ddlCodMedidaTiempo" runat="server" />
<asp:DropDownList ID="ddlCodModalidadAcademica" runat="server" />
<asp:DropDownList ID="ddlCodAreaConocimiento" runat="server" />
<asp:TextBox ID="txtCodInstitucion" runat="server" />
<asp:Button ID="btnCodInstitucion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<asp:TextBox ID="txtInstitucion" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
