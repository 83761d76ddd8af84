<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.TablaMaestra2UC" %>
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Label ID="lblTabla" runat="server" />
<asp:Label ID="lblNombre" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Panel ID="pnlEjecutarEnTodas" runat="server" />
<asp:CheckBox ID="chkEjecutarEnTodas" runat="server" />
<asp:TextBox ID="txtResultado" runat="server" />
<asp:TextBox ID="txtClave" runat="server" />
