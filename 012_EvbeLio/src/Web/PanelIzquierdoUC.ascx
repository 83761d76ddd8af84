<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.PanelIzquierdoUC" %>
<div id="MenuPrincipal" runat="server"></div>
<div id="MenuPrincipalProceso" runat="server"></div>
<asp:Table ID="htbEstado" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
