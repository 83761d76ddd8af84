<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EntidadProgramaSaludFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEntidadProgramaSalud" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
