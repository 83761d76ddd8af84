<%@ Control Language="C#" Inherits="EVROLIN.HG.Web.FiltroEstandarUC" %>
<asp:HiddenField ID="HG_FiltroEstandarAmpliado" runat="server" />
<div id="panelExpandible" runat="server">
    <asp:GridView ID="gvFiltro" runat="server" AllowPaging="true" AllowSorting="true"
        OnPageIndexChanged="gvFiltro_PageIndexChanged" OnPageIndexChanging="gvFiltro_PageIndexChanging"
        OnSorting="gvFiltro_Sorting" OnRowDataBound="gvFiltro_RowDataBound" />
</div>
<asp:Panel ID="pnlMensajeFiltro" runat="server">
    <asp:Label ID="lblMensajes" runat="server" />
</asp:Panel>
