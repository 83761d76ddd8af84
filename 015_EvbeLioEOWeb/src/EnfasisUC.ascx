<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.EnfasisUC" %>
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgCargoEmpresaEnfasis" runat="server" />
