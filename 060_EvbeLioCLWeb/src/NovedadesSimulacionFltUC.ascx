<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.NovedadesSimulacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<%@ Register TagPrefix="cl" TagName="RetiroVinculacionSimulacionSeleccionUC" Src="~/CL/RetiroVinculacionSimulacionSeleccionUC.ascx" %>
<%@ Register TagPrefix="hg" TagName="OpcionesFiltroUC" Src="~/HG/OpcionesFiltro.ascx" %>
<asp:Button ID="btnAgregar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblFechaInicial" runat="server" />
<asp:Label ID="lblFechaLiq" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaLiq" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Label ID="lblUnidad" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:DropDownList ID="ddlClaseConcepto" runat="server" />
<asp:Label ID="lblClaseConcepto" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Button ID="btnRestaurar" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Label ID="lblFechaIniBuscar" runat="server" />
<asp:Label ID="lblFechaLiqBuscar" runat="server" />
<asp:TextBox ID="txtFechaIniBuscar" runat="server" />
<asp:TextBox ID="txtFechaLiqBuscar" runat="server" />
<asp:Button ID="btnCodConceptoBuscar" runat="server" />
<asp:TextBox ID="txtCodConceptoBuscar" runat="server" />
<asp:TextBox ID="txtConceptoBuscar" runat="server" />
<asp:LinkButton ID="lkbRestaurar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<cl:RetiroVinculacionSimulacionSeleccionUC ID="RetiroVinculacionSimulacionSeleccionUC" runat="server" />
<hg:OpcionesFiltroUC ID="OpcionesFiltroUC" runat="server" />
