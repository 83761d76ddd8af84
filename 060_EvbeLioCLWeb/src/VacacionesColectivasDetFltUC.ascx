<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesColectivasDetFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<%@ Register TagPrefix="cl" TagName="VacacionesColectivasSeleccionUC" Src="~/CL/VacacionesColectivasSeleccionUC.ascx" %>
<%@ Register TagPrefix="hg" TagName="OpcionesFiltroUC" Src="~/HG/OpcionesFiltro.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Button ID="btnAgregar" runat="server" />
<asp:TextBox ID="txtCodVacacionesColectivas" runat="server" />
<asp:TextBox ID="txtVacacionesColectivas" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Button ID="btnRestaurar" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:LinkButton ID="lkbRestaurar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<cl:VacacionesColectivasSeleccionUC ID="VacacionesColectivasSeleccionUC" runat="server" />
<hg:OpcionesFiltroUC ID="OpcionesFiltroUC" runat="server" />
