<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.ProcesoEstadoUC" %>
<asp:GridView ID="dtgDatos" runat="server" AutoGenerateColumns="true" OnRowDataBound="dtgDatos_RowDataBound">
    <Columns>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:Button ID="btnEnviar" runat="server" Text="Enviar" OnClick="btnEnviar_Click" />
            </ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:Button ID="btnDescargar" runat="server" Text="Descargar" OnClick="btnDescargar_Click" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<asp:Button ID="btnVerTodos" runat="server" Text="Ver todos" />
<asp:Button ID="btnBorrarTerminados" runat="server" Text="Borrar terminados" />
