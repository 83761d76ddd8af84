<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.Test" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Test</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
