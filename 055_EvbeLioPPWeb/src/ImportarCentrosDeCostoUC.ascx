<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.ImportarCentrosDeCostoUC" %>
<asp:TextBox ID="txtserver" runat="server" />
<asp:TextBox ID="txtFechaHasta" runat="server" />
<asp:TextBox ID="txtCodigoInicial" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" AutoPostBack="true" OnTextChanged="txtCodCiudad_TextChanged" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:Button ID="btnCargar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
