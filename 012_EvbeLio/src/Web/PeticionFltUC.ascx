<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.PeticionFltUC" %>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtPeticion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Label ID="lblMensajes" runat="server" />
<%-- PeticionBD.CargarFiltro: CodPeticion, Peticion, Fecha, PeticionTipo, Estado, EstadoDescripcion, EstadoFecha, CodReporte,
     IntegracionServicios. The code reads cell 1 (buttons), 2 (request code), 4 (type), 5 (state), 6 (state text), 7 (report,
     the integration code) and 8 (integration name); a button's Parent.Parent is its grid row. --%>
<asp:DataGrid ID="dtgDatos" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <Columns>
        <asp:TemplateColumn>
            <ItemTemplate>
                <asp:HyperLink ID="hlVer" runat="server" Text="Ver" NavigateUrl='<%# "~/ReporteVer.aspx?CodPeticion=" + Eval("CodPeticion") %>' />
                <asp:HyperLink ID="hlMas" runat="server" Text="Más" NavigateUrl='<%# "~/Default.aspx?IdControl=PeticionesVerUC&CodPeticion=" + Eval("CodPeticion") %>' />
            </ItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn>
            <ItemTemplate><asp:Button ID="btnPublicar" runat="server" Text="Publicar" Visible="false" OnClick="btnPublicar_Click" /><asp:Button ID="btnEnviar" runat="server" Text="Enviar" Visible="false" OnClick="ProcesarPeticion" /><asp:Button ID="btnActualizar" runat="server" Text="Actualizar" Visible="false" OnClick="btnActualizar_Click" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:BoundColumn DataField="CodPeticion" HeaderText="Petición" />
        <asp:BoundColumn DataField="Peticion" HeaderText="Descripción" />
        <asp:BoundColumn DataField="PeticionTipo" HeaderText="Tipo" />
        <asp:BoundColumn DataField="Estado" HeaderText="Estado" />
        <asp:BoundColumn DataField="EstadoDescripcion" HeaderText="Detalle" />
        <asp:BoundColumn DataField="CodReporte" HeaderText="Reporte" />
        <asp:BoundColumn DataField="IntegracionServicios" HeaderText="Integración" />
        <asp:BoundColumn DataField="Fecha" HeaderText="Fecha" />
        <asp:BoundColumn DataField="EstadoFecha" HeaderText="Fecha estado" />
    </Columns>
</asp:DataGrid>
