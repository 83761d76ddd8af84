<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.ReportesUC" %>
<asp:DataGrid ID="dtgReportes" runat="server" />
<asp:Label ID="lbTitulo" runat="server" />
