<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.EstructuraFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
