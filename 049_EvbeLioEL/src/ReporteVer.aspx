<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.ReporteVer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ReporteVer</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
