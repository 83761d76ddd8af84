<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ArchivoUC" %>
<asp:TextBox ID="txtObs" runat="server" />
<input type="file" id="inFile" runat="server" />
<asp:TextBox ID="txtserver" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Label ID="lblMensajes" runat="server" />
