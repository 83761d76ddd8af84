<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ReporteVer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ReporteVer</title>
</head>
<body>
    <form id="frmReporteVer" runat="server">
    </form>
</body>
</html>
