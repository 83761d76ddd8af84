<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL._default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>EvbeLio</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="imgEntidad" runat="server" />
        <asp:Button ID="btnRetornoSingleSignOn" runat="server" Text="Volver" OnClick="btnRetornoSingleSignOn_Click1" />
        <asp:Panel ID="pnlMenuFormulario" runat="server" />
        <asp:Panel ID="pnlInicio" runat="server" />
        <asp:Panel ID="pnlFormulario" runat="server">
            <asp:Panel ID="pnlCargaUserControl" runat="server" />
        </asp:Panel>
        <asp:HiddenField ID="hdDonacionMostrar" runat="server" />
        <asp:Image ID="imgDonacion" runat="server" />
        <asp:Literal ID="ltlDonacionTitulo" runat="server" />
        <asp:Literal ID="ltlDonacionMensaje" runat="server" />
        <asp:Literal ID="ltlDonacionMensaje2GraciasTitulo" runat="server" />
        <asp:Literal ID="ltlDonacionMensaje2Gracias" runat="server" />
        <asp:Button ID="btnDonacionAceptar" runat="server" Text="Aceptar" />
        <asp:Button ID="btnDonacionCancelar" runat="server" Text="Cancelar" />
    </form>
</body>
</html>
