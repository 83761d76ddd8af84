<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.Buscar" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Buscar</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="Label1" runat="server" />
        <asp:TextBox ID="txtFiltro" runat="server" />
        <asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
        <asp:Button ID="btnCerrar" runat="server" Text="Cerrar" />
        <asp:DataGrid ID="dtgBuscar" runat="server" AllowPaging="true" />
    </form>
</body>
</html>
