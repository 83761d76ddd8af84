<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ReportesUC" %>
<asp:DropDownList ID="ddlModulo" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:ListBox ID="lstReportes" runat="server" AutoPostBack="true" />
<asp:Label ID="lblParametro" runat="server" />
<asp:Panel ID="pnlParametros" runat="server" />
<asp:DropDownList ID="ddlFormato" runat="server" />
<asp:CheckBox ID="chkReemplazar" runat="server" />
<asp:CheckBox ID="chkArchivoBase" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Label ID="lblMensaje" runat="server" />
