<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.LiquidarProcesoUC" %>
<%@ Register TagPrefix="cl" TagName="LiquidarSeleccionUC" Src="~/CL/LiquidarSeleccionUC.ascx" %>
<asp:Label ID="lblMensaje" runat="server" />
<asp:Button ID="btnLiquidar" runat="server" />
<asp:DropDownList ID="ddlProcesoLiquidacion" runat="server" />
<asp:DropDownList ID="ddlProcesoLiquidacionDet" runat="server" />
<asp:Button ID="btnMensajes" runat="server" />
<asp:DataGrid ID="dtgMensajes" runat="server" />
<asp:Panel ID="pnlRetroactivo" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Button ID="btnIncluir" runat="server" />
<asp:Button ID="btnExcluir" runat="server" />
<cl:LiquidarSeleccionUC ID="ucLiquidarSeleccion" runat="server" />
