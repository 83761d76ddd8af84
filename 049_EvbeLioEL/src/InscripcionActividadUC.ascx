<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.InscripcionActividadUC" %>
<asp:DataGrid ID="dgInscripcionActividad" runat="server" AutoGenerateColumns="false" OnDeleteCommand="dgInscripcionActividad_DeleteCommand" OnItemDataBound="dgInscripcionActividad_ItemDataBound" OnPageIndexChanged="dgInscripcionActividad_PageIndexChanged" AllowPaging="true" PageSize="10">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdInscribir" runat="server" CommandName="Delete" Text="Inscribir" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="codactividad" HeaderText="Código" />
    <asp:BoundColumn DataField="subprograma" HeaderText="Subprograma" />
    <asp:BoundColumn DataField="actividad" HeaderText="Actividad" />
    <asp:BoundColumn DataField="estadoactividad" HeaderText="Estado" />
    <asp:BoundColumn DataField="fechaini" HeaderText="Desde" />
    <asp:BoundColumn DataField="fechafin" HeaderText="Hasta" />
  </Columns>
</asp:DataGrid>
<asp:Label ID="lblMensajes" runat="server" />
