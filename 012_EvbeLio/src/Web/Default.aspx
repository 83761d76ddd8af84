<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.Humano" %>
<%@ Register TagPrefix="uc" TagName="PanelSuperiorUC" Src="~/PanelSuperiorUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="PanelIzquierdoUC" Src="~/PanelIzquierdoUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="PanelInferiorUC" Src="~/PanelInferiorUC.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Humano</title>
</head>
<body>
    <form id="frmHumano" runat="server">
        <%= System.Web.Helpers.AntiForgery.GetHtml() %>
        <span id="PageTitle" runat="server"></span>
        <asp:Image ID="imgLogo" runat="server" />
        <div id="hgMenuSuperiorCalendario" runat="server">
            <asp:Table ID="htbContenidoCronograma" runat="server" />
        </div>
        <asp:Panel ID="HG_Nota_Superior" runat="server" />
        <asp:HiddenField ID="HG_MenuLateral_Visible" runat="server" />
        <asp:HiddenField ID="HG_MaximoValor_Fecha" runat="server" />
        <asp:Panel ID="HG_MenuLateral" runat="server">
            <uc:PanelIzquierdoUC ID="PanelIzquierdoUC1" runat="server" />
        </asp:Panel>
        <asp:Panel ID="HG_ContenedorPrincipal" runat="server">
            <uc:PanelSuperiorUC ID="pnlHerramientasFormulario" runat="server" />
            <asp:Panel ID="pnlUserControlEncabezado" runat="server" />
            <asp:Panel ID="pnlCargarUserControlFiltro" runat="server" />
            <asp:Label ID="lblMsgCargaFiltro" runat="server" />
            <asp:Panel ID="pnlCargaUserControl" runat="server" />
            <asp:Label ID="lblMsgCarga" runat="server" />
            <asp:Label ID="lblTiempoCarga" runat="server" />
        </asp:Panel>
        <uc:PanelInferiorUC ID="PanelInferiorUC1" runat="server" />
    </form>
</body>
</html>
