<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.SolicitarReporteUC" %>
<asp:ListBox ID="lstReportes" runat="server" AutoPostBack="true" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Table ID="tbParametros" runat="server" />
<asp:DropDownList ID="ddlFormato" runat="server" />
<asp:CheckBox ID="chkReemplazar" runat="server" />
<asp:CheckBox ID="chkArchivoBase" runat="server" />
<asp:DropDownList ID="ddlModulo" runat="server" />
<asp:Button ID="ButActualizar" runat="server" Text="Actualizar" />
<asp:LinkButton ID="lbnRegresar" runat="server" Text="Regresar" />
<asp:Image ID="imFlecha" runat="server" />
<asp:DataGrid ID="dtgDatos" runat="server" AutoGenerateColumns="false" OnItemDataBound="dtgDatos_ItemDataBound" OnPageIndexChanged="dtgDatos_PageIndexChanged" AllowPaging="true" PageSize="10">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdVer" runat="server" CommandName="Ver" Text="Ver" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodPeticion" HeaderText="Petición" />
    <asp:BoundColumn DataField="Peticion" HeaderText="Descripción" />
    <asp:BoundColumn DataField="Fecha" HeaderText="Fecha" />
    <asp:BoundColumn DataField="Estado" HeaderText="Estado" />
    <asp:BoundColumn DataField="EstadoDescripcion" HeaderText="Detalle" />
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdPagar" runat="server" CommandName="Pagar" Text="Pagar" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtPin" runat="server" />
<asp:Label ID="lblPin" runat="server" />
<asp:Panel ID="pnlInformacionPago" runat="server" />
<asp:Label ID="lblPrecioTotal" runat="server" />
<asp:TextBox ID="txtPrecioTotal" runat="server" />
<asp:TextBox ID="txtPrecioIva" runat="server" />
