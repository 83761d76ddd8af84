<%@ Control Language="C#" Inherits="EvbeLio.Web.TablaSistemaUC" %>
<asp:Table ID="tbSistema" runat="server" />
