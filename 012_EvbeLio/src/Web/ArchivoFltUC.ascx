<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ArchivoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:LinkButton ID="lkbNuevo" runat="server" Text="Nuevo" />
<asp:TextBox ID="txtCodArchivo" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodArchivo" runat="server" Text="..." />
<asp:TextBox ID="txtNombreArchivo" runat="server" />
<asp:DropDownList ID="ddlFormato" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
