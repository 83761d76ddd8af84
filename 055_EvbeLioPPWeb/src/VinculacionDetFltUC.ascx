<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.VinculacionDetFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:Button ID="btnCodCentroCosto" runat="server" />
<asp:TextBox ID="txtCodCentroCosto" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:DropDownList ID="ddlCodVinculacionTipo" runat="server" />
<asp:DropDownList ID="ddlCodArea" runat="server" />
<asp:DropDownList ID="ddlCodGrupoRiesgo" runat="server" />
<asp:DropDownList ID="ddlCodTurno" runat="server" />
<asp:DropDownList ID="ddlCodFrecuencia" runat="server" />
<asp:DropDownList ID="ddlCodNivelContratacion" runat="server" />
<asp:DropDownList ID="ddlCodEsquema" runat="server" />
<asp:DropDownList ID="ddlCodVinculacionNovedad" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:CheckBox ID="chkInactivos" runat="server" />
<asp:LinkButton ID="lkbCrearDetalle" runat="server" />
<asp:DropDownList ID="ddlCodDedicacionLaboral" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:CheckBox ID="chkHistorico" runat="server" />
<asp:CheckBox ID="chkRetroactivos" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
