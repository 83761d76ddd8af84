<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvolucionPrestacionELUC" %>
<asp:TextBox ID="txtGenericoPrestacion" runat="server" ReadOnly="true" />
<asp:TextBox ID="txtPrestacionPrincipal" runat="server" ReadOnly="true" />
<asp:TextBox ID="txtClasificacion" runat="server" ReadOnly="true" />
<asp:GridView ID="gvEvolucion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
