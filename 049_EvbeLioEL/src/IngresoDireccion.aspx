<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.IngresoDireccion" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Ingreso dirección</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ListBox ID="lstAbreviaturas" runat="server" />
        <asp:TextBox ID="txtDetalle" runat="server" />
        <asp:LinkButton ID="lkbLimpiar" runat="server" Text="Limpiar" />
        <asp:CheckBox ID="cbConfirmar" runat="server" AutoPostBack="true" />
        <asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
    </form>
</body>
</html>
