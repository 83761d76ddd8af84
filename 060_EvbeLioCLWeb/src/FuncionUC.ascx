<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FuncionUC" %>
<asp:TextBox ID="txtCodFuncion" runat="server" />
<asp:TextBox ID="txtFuncion" runat="server" />
<asp:TextBox ID="txtValorDefecto" runat="server" />
<asp:DropDownList ID="ddlCampoSalida" runat="server" />
<asp:DropDownList ID="ddlTabla" runat="server" />
<asp:Panel ID="pnlTabla" runat="server" />
<asp:Panel ID="pnlFuncionParam" runat="server" />
<asp:TextBox ID="txtEspecifico" runat="server" />
<asp:DropDownList ID="ddlValor" runat="server" />
<asp:DropDownList ID="ddlCampo" runat="server" />
<asp:Label ID="lblEspecifico" runat="server" />
<asp:Button ID="btnAgregar" runat="server" />
<asp:DropDownList ID="ddlTipoDato" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtVisiblePanel" runat="server" />
<asp:DataGrid ID="dgFuncionParametros" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodFuncion" />
    <asp:BoundColumn DataField="NumParam" />
    <asp:BoundColumn DataField="Campo" />
    <asp:BoundColumn DataField="Operador" />
    <asp:BoundColumn DataField="Valor" />
    <asp:BoundColumn DataField="ValorParam" />
    <asp:BoundColumn DataField="Especifico" />
  </Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlTipoDatoCampo" runat="server" />
<asp:DropDownList ID="ddlOperadorParam" runat="server" />
<asp:DropDownList ID="ddlOperador" runat="server" />
<asp:HiddenField ID="hdCodFuncion" runat="server" />
