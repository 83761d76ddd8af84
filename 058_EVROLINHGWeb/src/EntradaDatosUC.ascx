<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.EntradaDatosUC" %>
<asp:Table ID="tbCampos" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblEncabezado" runat="server" />
