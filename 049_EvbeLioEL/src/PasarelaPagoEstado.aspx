<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.PasarelaPagoEstado" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Estado del pago</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
