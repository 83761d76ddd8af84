<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionControles.ListaUC" %>
<asp:Label ID="lblActual" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:DropDownList ID="ddlReportadoAR" runat="server" />
<asp:DropDownList ID="ddlReportadoR" runat="server" />
<asp:DropDownList ID="ddlActual" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server"></asp:Panel>
<asp:Panel ID="pnlReportado" runat="server"></asp:Panel>
<asp:TextBox ID="txtResultado" runat="server" />
