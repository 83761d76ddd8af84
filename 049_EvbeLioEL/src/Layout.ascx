<%@ Control Language="C#" Inherits="EvbeLio.EL.Layout" %>
<form id="HumanoLayout" runat="server">
    <asp:Panel ID="pnlUserControl" runat="server" />
</form>
