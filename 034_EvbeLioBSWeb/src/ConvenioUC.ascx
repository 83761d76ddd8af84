<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ConvenioUC" %>
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConvenio" runat="server" />
<asp:TextBox ID="txtCodConvenio" runat="server" />
<asp:TextBox ID="txtFechaConvenio" runat="server" />
<asp:TextBox ID="txtCodInstitucion" runat="server" />
<asp:Button ID="btnCodInstitucion" runat="server" />
<asp:TextBox ID="txtInstitucion" runat="server" />
