<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.PeticionesVerUC" %>
<asp:DataGrid ID="dtgDatos" runat="server" />
