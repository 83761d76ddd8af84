<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.AnamnesisUC" %>
<asp:DropDownList ID="ddlCodAnamnesisTipo" runat="server" />
<asp:DropDownList ID="ddlCodUnidad" runat="server" />
<asp:DropDownList ID="ddlCodMaestroEscala" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtAnamnesis" runat="server" />
<asp:TextBox ID="txtCodAnamnesis" runat="server" />
<asp:HiddenField ID="hdCodAnamnesis" runat="server" />
