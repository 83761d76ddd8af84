<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ListaDetUC" %>
<asp:TextBox ID="txtCodLista" runat="server" />
<asp:TextBox ID="txtLista" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtTipo" runat="server" />
<asp:TextBox ID="txtEtiqueta" runat="server" />
<asp:TextBox ID="txtActividadEconomica" runat="server" />
<asp:Button ID="btnCodActividadEconomica" runat="server" Text="..." />
<input type="file" id="inFile" runat="server" />
<asp:TextBox ID="txtserver" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:TextBox ID="txtResultados" runat="server" TextMode="MultiLine" />
<asp:Label ID="lblMensajes" runat="server" />
