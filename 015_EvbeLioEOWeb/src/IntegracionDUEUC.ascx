<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.IntegracionDUEFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<%-- IdControl=EO/IntegracionDUEUC (the name DependenciaUC's redirects use); the grid's columns follow the Columnas enum --%>
<asp:Label ID="lblMensaje" runat="server" />
<asp:DataGrid ID="dgGestionar" runat="server" AutoGenerateColumns="false" OnItemDataBound="dgGestionar_ItemDataBound">
    <Columns>
        <asp:BoundColumn DataField="CodTransaccion" />
        <asp:BoundColumn DataField="Operacion" />
        <asp:BoundColumn DataField="Dependencia" />
        <asp:BoundColumn DataField="CodAlterno" />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="lkInsertar" runat="server" OnClick="Insertar_Click" /></ItemTemplate></asp:TemplateColumn>
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="lkActualizar" runat="server" OnClick="Actualizar_Click" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
