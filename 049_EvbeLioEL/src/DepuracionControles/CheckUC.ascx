<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionControles.CheckUC" %>
<asp:CheckBox ID="chkActual" runat="server" />
<asp:Label ID="lblActual" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:CheckBox ID="chkReportadoAR" runat="server" />
<asp:CheckBox ID="chkReportadoR" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server"></asp:Panel>
<asp:Panel ID="pnlReportado" runat="server"></asp:Panel>
