<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.RecordarClaveUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Button ID="btnRegresar" runat="server" />
<asp:TextBox ID="txtClave1" runat="server" />
<asp:TextBox ID="txtClave2" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Label ID="lblTitulo" runat="server" />
<asp:Image ID="ImgLogoEntidad" runat="server" />
