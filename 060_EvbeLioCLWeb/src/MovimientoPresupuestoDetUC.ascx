<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.MovimientoPresupuestoDetUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:TextBox ID="txtNumeroCDP" runat="server" />
<asp:TextBox ID="txtOperacionPresupuestal" runat="server" />
<asp:TextBox ID="txtFechaMovimiento" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtValorRubro" runat="server" />
<asp:Panel ID="pnlNvoDetalle" runat="server" />
<asp:DropDownList ID="ddlCodUnidadPresupuestal" runat="server" />
<asp:DropDownList ID="ddlCodFuentePresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:Button ID="btnCodCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:DataGrid ID="dgMovimientoPresupuestoDet" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodUnidadPresupuestal" />
    <asp:BoundColumn DataField="CodFuentePresupuestal" />
    <asp:BoundColumn DataField="CodCuentaPresupuestal" />
    <asp:BoundColumn DataField="Valor" />
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnAgregar" runat="server" />
