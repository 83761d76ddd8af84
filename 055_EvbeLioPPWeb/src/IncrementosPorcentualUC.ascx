<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IncrementosPorcentualUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:Button ID="btnEliminar" runat="server" />
<asp:Button ID="btnAdicionar" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnAdicionarTodo" runat="server" />
<asp:Button ID="btnEliminarTodo" runat="server" />
<asp:DropDownList ID="ddlMetodoRedondeo" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:Button ID="btnCalcular" runat="server" />
<asp:DataGrid ID="dgResultados" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:ButtonColumn CommandName="Select" Text="Seleccionar" />
        <asp:BoundColumn DataField="Cargo" />
        <asp:BoundColumn DataField="CodCargo" />
        <asp:BoundColumn DataField="Grado" />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="BasicoAnterior" />
        <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtNuevoValor" runat="server" Text='<%# Eval("NuevoValor") %>' /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="NuevoValor" />
        <asp:BoundColumn DataField="FechaIni" />
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnAplicar" runat="server" />
<asp:TextBox ID="txtFechaIncremento" runat="server" />
<asp:Button ID="btnBuscarCargos" runat="server" />
<asp:ListBox ID="lstCargos" runat="server" />
<asp:ListBox ID="lstCargosAsignados" runat="server" />
<asp:TextBox ID="txtCargoOficial" runat="server" />
