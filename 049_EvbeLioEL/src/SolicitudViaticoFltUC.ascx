<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.SolicitudViaticoFltUC" %>
<asp:TextBox ID="txtCodSolicitudViatico" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:DropDownList ID="ddlProcesoTarea" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server">
  <asp:ListItem Value="" Text="(todo)" />
  <asp:ListItem Value="P" Text="En proceso" />
  <asp:ListItem Value="A" Text="Aprobada" />
  <asp:ListItem Value="R" Text="Rechazada" />
</asp:DropDownList>
<asp:DropDownList ID="ddlVigencia" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" Text="Nuevo" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgSolicitudViatico" runat="server" AutoGenerateColumns="false" OnEditCommand="dgSolicitudViatico_EditCommand" OnItemCommand="dgSolicitudViatico_ItemCommand" OnItemDataBound="dgSolicitudViatico_ItemDataBound" OnPageIndexChanged="dgSolicitudViatico_PageIndexChanged" AllowPaging="true" PageSize="10">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
    <asp:ButtonColumn CommandName="Ver" Text="Ver" />
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdModificar" runat="server" CommandName="Modificar" Text="Modificar" /></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Legalizar" Text="Legalizar" />
    <asp:BoundColumn DataField="CODSOLICITUDVIATICO" HeaderText="Solicitud" />
    <asp:BoundColumn DataField="FECHAINI" HeaderText="Desde" />
    <asp:BoundColumn DataField="FECHAFIN" HeaderText="Hasta" />
    <asp:BoundColumn DataField="PROCESOTAREA" HeaderText="Tarea" />
    <asp:BoundColumn DataField="TOTALVIATICO" HeaderText="Total" />
  </Columns>
</asp:DataGrid>
