<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ListaUC" %>
<asp:TextBox ID="txtObs" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtActividadEconomica" runat="server" />
<asp:Button ID="btnCodActividadEconomica" runat="server" Text="CodActividadEconomica" />
<asp:TextBox ID="txtLista" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtCodLista" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:DropDownList ID="ddlTipo" runat="server" />
