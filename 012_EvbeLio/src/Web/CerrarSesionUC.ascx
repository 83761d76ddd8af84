<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.CerrarSesionUC" %>
<asp:Button ID="btnCerrar" runat="server" Text="Cerrar sesión" />
