<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.EvolucionPrestacionUC" %>
<asp:GridView ID="gvEvolucion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
