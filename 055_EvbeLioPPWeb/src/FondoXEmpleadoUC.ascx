<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.FondoXEmpleadoUC" %>
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodFondo" runat="server" />
<asp:HiddenField ID="hdCodFondoTipo" runat="server" />
<asp:HiddenField ID="hdFechaAfiliacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodFondoTipo" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtCodFondo" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodFondo" runat="server" />
<asp:TextBox ID="txtFondo" runat="server" />
<asp:TextBox ID="txtFechaAfiliacion" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtFechaDesafiliacion" runat="server" />
<asp:DropDownList ID="ddlNovedadTipo" runat="server">
    <asp:ListItem Value="1">1</asp:ListItem>
    <asp:ListItem Value="2">2</asp:ListItem>
</asp:DropDownList>
<asp:TextBox ID="txtFechaEfectiva" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgFondoxEmpleado" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <Columns>
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="CODFONDOTIPO" />
        <asp:BoundColumn DataField="CODFONDO" />
        <asp:BoundColumn DataField="FECHAAFILIACION" />
    </Columns>
</asp:DataGrid>
