<%@ Control Language="C#" Inherits="EvbeLio.Web.CerrarSesionUC" %>
<asp:Button ID="btnCerrar" runat="server" Text="Cerrar sesión" />
