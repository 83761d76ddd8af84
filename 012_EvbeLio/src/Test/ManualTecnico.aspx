<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Test.ManualTecnico" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ManualTecnico</title>
</head>
<body>
    <form id="frmManualTecnico" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="ddlModulo" runat="server" />
        <asp:Button ID="btnGenerar" runat="server" Text="Generar" />
        <asp:Label ID="Label2" runat="server" />
        <asp:DropDownList ID="ddlTipo" runat="server" />
    </form>
</body>
</html>
