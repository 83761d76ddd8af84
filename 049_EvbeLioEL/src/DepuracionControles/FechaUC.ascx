<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionControles.FechaUC" %>
<asp:Label ID="lblActual" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:TextBox ID="txtReportadoAR" runat="server" />
<asp:TextBox ID="txtReportadoR" runat="server" />
<asp:TextBox ID="txtActual" runat="server" />
<asp:TextBox ID="txtResultado" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server"></asp:Panel>
<asp:Panel ID="pnlReportado" runat="server"></asp:Panel>
