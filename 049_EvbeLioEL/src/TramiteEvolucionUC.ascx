<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.TramiteEvolucionUC" %>
<asp:DataGrid ID="dgEvolucion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
