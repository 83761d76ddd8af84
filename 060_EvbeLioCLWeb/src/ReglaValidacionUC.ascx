<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ReglaValidacionUC" %>
<asp:TextBox ID="txtCodReglaValidacion" runat="server" />
<asp:TextBox ID="txtReglaValidacion" runat="server" />
<asp:TextBox ID="txtFormula" runat="server" />
<asp:TextBox ID="txtMensajeError" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodReglaValidacion" runat="server" />
