<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioPrioridadUC" %>
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtPrioridad" runat="server" />
<asp:HiddenField ID="hdCodConcepto" runat="server" />
