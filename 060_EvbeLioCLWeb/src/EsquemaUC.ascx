<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.EsquemaUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodEsquema" runat="server" />
<asp:TextBox ID="txtEsquema" runat="server" />
<asp:DropDownList ID="ddlTipoEsquema" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
