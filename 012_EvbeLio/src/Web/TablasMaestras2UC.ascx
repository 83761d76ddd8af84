<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.TablasMaestras2UC" %>
<asp:DropDownList ID="ddlModulo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" AutoPostBack="true" OnTextChanged="txtDescripcion_TextChanged" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:ListBox ID="lstTablas" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlColumnas" runat="server" />
<asp:DropDownList ID="ddlTipoDato" runat="server" />
<asp:DropDownList ID="ddlOperador" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:Button ID="btnAgregar" runat="server" Text="Agregar" />
<asp:TextBox ID="txtCondicion" runat="server" TextMode="MultiLine" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Button ID="btnNuevo" runat="server" Text="Nuevo" />
<asp:Label ID="lblMensaje" runat="server" />
<%-- columns 0 and 1: edit and delete; the table's columns follow from index 2 --%>
<asp:DataGrid ID="dgTabla" runat="server" AllowPaging="true">
    <Columns>
        <asp:TemplateColumn>
            <ItemTemplate><asp:LinkButton ID="cmdEditar" runat="server" CommandName="Edit" Text="Editar" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn>
            <ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate>
        </asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
