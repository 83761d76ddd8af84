<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.Reporte" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Reporte</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
