<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FrecuenciaUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:CheckBox ID="chkEsCalendario" runat="server" />
<asp:TextBox ID="txtNumPeriodosMes" runat="server" />
<asp:TextBox ID="txtDias" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFrecuencia" runat="server" />
<asp:TextBox ID="txtCodFrecuencia" runat="server" />
<asp:CheckBox ID="chkActaulizarProyectados" runat="server" />
<asp:HiddenField ID="hdCodFrecuencia" runat="server" />
