<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.PanelSuperiorUC" %>
<asp:Panel ID="HG_PanelSuperiorNavegacion" runat="server">
    <a id="btnHG_Nuevo" runat="server">Nuevo</a>
    <a id="btnHG_Filtro" runat="server">Filtro</a>
    <asp:LinkButton ID="btnHG_Filtrar" runat="server" Text="Filtrar" />
    <asp:LinkButton ID="btnHG_Exportar" runat="server" Text="Exportar" OnClick="btnHG_Exportar_Click" />
    <asp:LinkButton ID="btnHG_Eliminar" runat="server" Text="Eliminar" OnClick="btnHG_Eliminar_Click" />
</asp:Panel>
<asp:HiddenField ID="hdHG_IdControl" runat="server" />
<asp:HiddenField ID="HG_NavegacionActiva" runat="server" />
<asp:HiddenField ID="HG_FormularioHabilitado" runat="server" />
<asp:HiddenField ID="HG_FormularioNuevoDisponible" runat="server" />
<asp:HiddenField ID="HG_FormActivo" runat="server" />
<asp:HiddenField ID="HG_FormFiltroId" runat="server" />
<asp:HiddenField ID="HG_FormNuevoId" runat="server" />
<asp:HiddenField ID="HG_FormFiltroExportar" runat="server" />
<asp:HiddenField ID="HG_FormFiltroEliminar" runat="server" />
<asp:HiddenField ID="HG_FormFiltroNuevo" runat="server" />
<asp:HiddenField ID="HG_FormGuardar" runat="server" />
<asp:HiddenField ID="HG_FormExportar" runat="server" />
<asp:HiddenField ID="HG_FormEliminar" runat="server" />
<asp:HiddenField ID="HG_FormNuevo" runat="server" />
<asp:HiddenField ID="HG_FormEditar" runat="server" />
<asp:HiddenField ID="HG_EsPostBack" runat="server" />
<asp:HiddenField ID="HG_FormModo" runat="server" />
<asp:HiddenField ID="HG_FiltroRedireccionPersonalizada" runat="server" />
<asp:HiddenField ID="HG_FormFiltroNuevoEsPersonalizado" runat="server" />
