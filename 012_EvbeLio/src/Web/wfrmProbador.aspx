<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.Probador" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Probador</title>
</head>
<body>
    <form id="frmProbador" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtMetodo" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:TextBox ID="txtValor" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Probar" />
        <asp:TextBox ID="txtResultado" runat="server" TextMode="MultiLine" />
    </form>
</body>
</html>
