<%@ Control Language="C#" Inherits="EvbeLio.Web.Inicio" %>
<%@ Register TagPrefix="hg" TagName="NotaCrearUC" Src="~/HG/NotaCrear.ascx" %>
<asp:Panel ID="HG_Nota_Contenedor" runat="server">
    <hg:NotaCrearUC ID="NotaCrearUC" runat="server" />
</asp:Panel>
