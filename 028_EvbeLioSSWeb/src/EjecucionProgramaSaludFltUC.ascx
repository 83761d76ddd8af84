<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EjecucionProgramaSaludFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodEntidadProgramaSalud" runat="server" />
<asp:DropDownList ID="ddlCodProgramaSalud" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
