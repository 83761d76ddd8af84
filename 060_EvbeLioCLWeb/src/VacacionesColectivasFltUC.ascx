<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesColectivasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblCodVacacionesColectivas" runat="server" />
<asp:TextBox ID="txtCodVacacionesColectivas" runat="server" />
<asp:Button ID="btnCodVacacionesColectivas" runat="server" />
<asp:TextBox ID="txtVacacionesColectivas" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
