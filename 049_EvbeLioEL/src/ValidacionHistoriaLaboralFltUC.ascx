<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.ValidacionHistoriaLaboralFltUC" %>
<asp:Label ID="lbNombre" runat="server" />
<asp:Label ID="lbEsquema" runat="server" />
<asp:Label ID="lbDependencia" runat="server" />
<asp:Label ID="lbDocumento" runat="server" />
<asp:Label ID="lbCargo" runat="server" />
<asp:DataGrid ID="dgInconsistencias" runat="server" />
<asp:LinkButton ID="lbntReportar" runat="server" />
<asp:Image ID="Image1" runat="server" />
<asp:LinkButton ID="LinkButton1" runat="server" />
<asp:Image ID="imFlecha" runat="server" />
<asp:Label ID="lbArea" runat="server" />
