<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.NovedadesEliminarUC" %>
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlTipoNovedad" runat="server" />
<asp:Label ID="lblProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
