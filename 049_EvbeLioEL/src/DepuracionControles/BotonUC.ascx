<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionControles.BotonUC" %>
<asp:Label ID="lblActual" runat="server" />
<asp:CheckBox ID="chkMostrarActual" runat="server" />
<asp:Label ID="lblReportadoAR" runat="server" />
<asp:Label ID="lblReportadoR" runat="server" />
<asp:TextBox ID="txtCodReportadoAR" runat="server" AutoPostBack="true" OnTextChanged="txtCodReportado_TextChanged" />
<asp:TextBox ID="txtCodReportadoR" runat="server" AutoPostBack="true" OnTextChanged="txtCodReportado_TextChanged" />
<asp:TextBox ID="txtDesReportadoAR" runat="server" />
<asp:TextBox ID="txtDesReportadoR" runat="server" />
<asp:TextBox ID="txtCodActual" runat="server" />
<asp:TextBox ID="txtDesActual" runat="server" />
<asp:TextBox ID="txtResultado" runat="server" />
<asp:Button ID="btnReportadoAR" runat="server" />
<asp:Button ID="btnReportadoR" runat="server" />
<asp:Panel ID="pnlActualReportado" runat="server"></asp:Panel>
<asp:Panel ID="pnlReportado" runat="server"></asp:Panel>
