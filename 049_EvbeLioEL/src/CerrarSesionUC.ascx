<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.CerrarSesionUC" %>
<asp:Button ID="btnCerrar" runat="server" Text="Cerrar sesión" />
