<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.RecordarClave" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Recordar clave</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="imgEntidad" runat="server" />
        <asp:Label ID="lblTitulo" runat="server" />
        <asp:Label ID="lblInstrucciones" runat="server" />
        <asp:Label ID="lblMensaje" runat="server" />
    </form>
</body>
</html>
