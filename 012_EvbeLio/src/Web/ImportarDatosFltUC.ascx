<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ImportarDatosFltUC" %>
<asp:TextBox ID="txtNombreArchivo" runat="server" />
<asp:DropDownList ID="ddlFormato" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlFiltro" runat="server">
    <%-- cell 0: the file code; cell 2 holds cmdEliminar; cell 3: the date (ArchivoBD.CargarFiltro: CodArchivo, ArchivoNombre, Formato, Fecha) --%>
    <asp:GridView ID="dgArchivoFlt" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="CodArchivo" HeaderText="Código" />
            <asp:BoundField DataField="ArchivoNombre" HeaderText="Archivo" />
            <asp:TemplateField>
                <ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" Text="Eliminar" /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Fecha" HeaderText="Fecha" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:DropDownList ID="ddlTabla" runat="server" />
                    <asp:DropDownList ID="ddlSeparador" runat="server" />
                    <asp:LinkButton ID="btnImportar" runat="server" Text="Importar" CommandName="Importar" CommandArgument="<%# Container.DataItemIndex %>" OnClick="btnImportar_Click" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Panel>
