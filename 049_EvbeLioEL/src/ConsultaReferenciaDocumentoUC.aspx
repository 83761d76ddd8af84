<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ConsultaReferenciaDocumentoUC" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Consulta referencia documento</title>
</head>
<body>
    <form id="Form2" runat="server">
        <input type="hidden" id="hdnScrollX" runat="server" />
        <input type="hidden" id="hdnScrollY" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="Label1" runat="server" Text="Número de referencia" />
        <asp:TextBox ID="txtNumReferencia" runat="server" />
        <asp:Button ID="btnBuscar" runat="server" Text="Buscar" OnClick="btnBuscar_Click" />
        <asp:GridView ID="dgPeticiones" runat="server" OnRowEditing="dgPeticiones_RowEditing" />
        <asp:Label ID="lblMensaje" runat="server" />
    </form>
</body>
</html>
