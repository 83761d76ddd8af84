<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.EntregarDotacionUC" %>
<asp:DropDownList ID="ddlCodDotacionEntrega" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblFechadeEntrega" runat="server" />
<asp:Button ID="btnCargar" runat="server" />
<asp:DataGrid ID="dgElementos" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodElementoDotacion" HeaderText="Código" />
    <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkElemento" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="ElementoDotacion" HeaderText="Elemento" />
    <asp:BoundColumn DataField="Talla" HeaderText="Talla" />
    <asp:BoundColumn DataField="Cantidad" HeaderText="Cantidad" />
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtFechaEntrega" runat="server" />
<asp:Button ID="btnAplicar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
