<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VariableUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodVariable" runat="server" />
<asp:TextBox ID="txtVariable" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodVariable" runat="server" />
