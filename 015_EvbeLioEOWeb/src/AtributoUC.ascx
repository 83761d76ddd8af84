<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.AtributoUC" %>
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:DropDownList ID="ddlTipoAtributo" runat="server" />
<asp:DropDownList ID="ddlGrupo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtDefinicion" runat="server" />
<asp:TextBox ID="txtConducta" runat="server" />
<asp:DropDownList ID="ddlCargoNivel" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
