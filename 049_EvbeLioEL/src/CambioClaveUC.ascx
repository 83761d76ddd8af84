<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.CambioClaveUC" %>
<asp:TextBox ID="txtClaveActual" runat="server" TextMode="Password" />
<asp:TextBox ID="txtClaveNueva" runat="server" TextMode="Password" />
<asp:TextBox ID="txtConfirmarClave" runat="server" TextMode="Password" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
