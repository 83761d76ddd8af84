<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.CambiarCodigoUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodAnterior" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:TextBox ID="txtCodNuevo" runat="server" />
<asp:DropDownList ID="ddlCampo" runat="server" />
