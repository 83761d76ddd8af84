<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.DepuracionControles.ListaUC" %>
<asp:DropDownList ID="ddl" runat="server" />
<asp:Label ID="lbl" runat="server" />
<asp:TextBox ID="txtResultado" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server" />
<asp:Label ID="lblActual" runat="server" />
<asp:DropDownList ID="ddlActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:DropDownList ID="ddlReportadoAR" runat="server" />
<asp:Panel ID="pnlReportado" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:DropDownList ID="ddlReportadoR" runat="server" />
