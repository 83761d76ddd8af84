<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.Ingresar" %>
<%@ Register TagPrefix="uc" TagName="IngresarUC" Src="~/IngresarUC.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Ingresar</title>
</head>
<body>
    <form id="frmIngresar" runat="server">
        <uc:IngresarUC ID="IngresarUC1" runat="server" />
    </form>
</body>
</html>
