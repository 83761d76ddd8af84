<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FrecuenciaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFrecuencia" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodFrecuencia" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
