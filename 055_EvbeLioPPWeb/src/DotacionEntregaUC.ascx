<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DotacionEntregaUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaInicio" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:CheckBox ID="chkConfirmacion" runat="server" />
<asp:HiddenField ID="hdCodDotacionEntrega" runat="server" />
<asp:HiddenField ID="hdEstado" runat="server" />
