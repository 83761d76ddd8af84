<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesTomadasFltUC" %>
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:DataGrid ID="dgVacacionesTomadasFlt" runat="server" AutoGenerateColumns="false" AllowPaging="true">
  <Columns>
    <asp:ButtonColumn CommandName="Edit" Text="Editar" />
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="NumVinculacion" />
    <asp:BoundColumn DataField="Vinculacion" />
    <asp:BoundColumn DataField="Proceso" />
    <asp:BoundColumn DataField="Estado" />
    <asp:BoundColumn DataField="FechaLiquidacion" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="FechaIni" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="FechaFin" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="FechaRetorno" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="Tipo" />
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
