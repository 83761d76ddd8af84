<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.IndicadorValorAgregadoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DataGrid ID="dgIndicadorValorAgregado" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodIndicadorVlrA" />
    <asp:BoundColumn DataField="IndicadorVlrA" />
    <asp:TemplateColumn><ItemTemplate><asp:DropDownList ID="ddlCumplimiento" runat="server" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Label ID="lblCodEmpleado" runat="server" />
<asp:Label ID="lblEmpleado" runat="server" />
<asp:Label ID="lblCodEvaluacion" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
