<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.FormularioUC" %>
<asp:HiddenField ID="hdCodFormulario" runat="server" />
<asp:TextBox ID="txtCodFormulario" runat="server" />
<asp:Label ID="lblNombre1" runat="server" AssociatedControlID="txtNombre" />
<asp:TextBox ID="txtNombre" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFormula" runat="server" TextMode="MultiLine" />
<asp:TextBox ID="txtFormula2" runat="server" TextMode="MultiLine" />
<asp:Panel ID="pnlCampos" runat="server">
    <asp:TextBox ID="txtCodFormularioParam" runat="server" />
    <asp:DropDownList ID="ddlCodParametroTipo" runat="server" />
    <asp:Button ID="btnAgregar" runat="server" Text="Agregar" />
    <asp:Button ID="btnQuitar" runat="server" Text="Quitar" />
</asp:Panel>
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Label ID="lblMensajes" runat="server" />
