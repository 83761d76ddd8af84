<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ArchivoVer" %>
<asp:Label ID="lblMensajes" runat="server" />
