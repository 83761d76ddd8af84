<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.Ingresar" %>
<%@ Register TagPrefix="uc1" TagName="IngresarUC" Src="IngresarUC.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Ingresar</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="imgEntidad" runat="server" />
        <asp:Label ID="lblMensaje" runat="server" />
        <uc1:IngresarUC ID="IngresarUC1" runat="server" />
    </form>
</body>
</html>
