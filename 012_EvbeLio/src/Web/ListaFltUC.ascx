<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.ListaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:LinkButton ID="lkbNuevo" runat="server" Text="Nuevo" />
<asp:TextBox ID="txtCodLista" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgListaFlt" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
