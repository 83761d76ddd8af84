<%@ Control Language="C#" Inherits="EvbeLio.Web.Layout" %>
<form id="HumanoLayout" runat="server">
    <asp:Panel ID="pnlUserControl" runat="server" />
</form>
