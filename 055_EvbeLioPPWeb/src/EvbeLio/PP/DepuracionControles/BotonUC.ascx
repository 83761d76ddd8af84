<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.DepuracionControles.BotonUC" %>
<asp:TextBox ID="txtResultado" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server" />
<asp:Label ID="lblActual" runat="server" />
<asp:TextBox ID="txtCodActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:TextBox ID="txtCodReportadoAR" runat="server" AutoPostBack="true" OnTextChanged="txtCodReportado_TextChanged" />
<asp:Button ID="btnReportadoAR" runat="server" />
<asp:TextBox ID="txtDesActual" runat="server" />
<asp:TextBox ID="txtDesReportadoAR" runat="server" />
<asp:Panel ID="pnlReportado" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:TextBox ID="txtCodReportadoR" runat="server" AutoPostBack="true" OnTextChanged="txtCodReportado_TextChanged" />
<asp:Button ID="btnReportadoR" runat="server" />
<asp:TextBox ID="txtDesReportadoR" runat="server" />
