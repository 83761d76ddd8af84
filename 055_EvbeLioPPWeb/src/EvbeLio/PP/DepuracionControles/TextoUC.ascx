<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.DepuracionControles.TextoUC" %>
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server" />
<asp:Label ID="lblActual" runat="server" />
<asp:TextBox ID="txtActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:TextBox ID="txtReportadoAR" runat="server" />
<asp:Panel ID="pnlReportado" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:TextBox ID="txtReportadoR" runat="server" />
