<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.DepuracionControles.CheckUC" %>
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server" />
<asp:CheckBox ID="chkActual" runat="server" />
<asp:CheckBox ID="chkReportadoAR" runat="server" />
<asp:Panel ID="pnlReportado" runat="server" />
<asp:CheckBox ID="chkReportadoR" runat="server" />
