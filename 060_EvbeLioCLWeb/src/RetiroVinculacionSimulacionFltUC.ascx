<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.RetiroVinculacionSimulacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<%@ Register TagPrefix="cl" TagName="RetiroVinculacionSimulacionSeleccionUC" Src="~/CL/RetiroVinculacionSimulacionSeleccionUC.ascx" %>
<%@ Register TagPrefix="hg" TagName="OpcionesFiltroUC" Src="~/HG/OpcionesFiltro.ascx" %>
<asp:Button ID="btnAgregar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblFechaRetiro" runat="server" />
<asp:Label ID="lblFechaRetiroLiq" runat="server" />
<asp:TextBox ID="txtRetiroFecha" runat="server" />
<asp:TextBox ID="txtRetiroFechaLiq" runat="server" />
<asp:DropDownList ID="ddlCodCausaRetiro" runat="server" />
<asp:CheckBox ID="chkDesligar" runat="server" />
<div id="divDesligar" runat="server"></div>
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Button ID="btnRestaurar" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Label ID="lblFechaRetiroBuscar" runat="server" />
<asp:Label ID="lblFechaRetiroLiqBuscar" runat="server" />
<asp:TextBox ID="txtRetiroFechaBuscar" runat="server" />
<asp:TextBox ID="txtRetiroFechaLiqBuscar" runat="server" />
<asp:LinkButton ID="lkbRestaurar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<cl:RetiroVinculacionSimulacionSeleccionUC ID="RetiroVinculacionSimulacionSeleccionUC" runat="server" />
<hg:OpcionesFiltroUC ID="OpcionesFiltroUC" runat="server" />
