<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.NovedadesActivarUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
