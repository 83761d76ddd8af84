<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VariableFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodVariable" runat="server" />
<asp:TextBox ID="txtVariable" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DataGrid ID="dgVariableEsquemaFlt" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:ButtonColumn CommandName="Edit" Text="Editar" />
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar1" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodVariable" />
    <asp:BoundColumn DataField="Secuencia" />
    <asp:BoundColumn DataField="FechaIni" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="FechaFin" DataFormatString="{0:d}" />
    <asp:BoundColumn DataField="Valor" />
    <asp:BoundColumn DataField="Esquema" />
  </Columns>
</asp:DataGrid>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
