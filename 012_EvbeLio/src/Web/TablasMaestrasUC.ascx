<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.TablasMaestrasUC" %>
<asp:DropDownList ID="ddlModulo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:DropDownList ID="ddlTipoDato" runat="server" />
<asp:ListBox ID="lstTablas" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlColumnas" runat="server" />
<asp:DropDownList ID="ddlOperador" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:Button ID="btnAgregar" runat="server" Text="Agregar" />
<asp:TextBox ID="txtCondicion" runat="server" />
