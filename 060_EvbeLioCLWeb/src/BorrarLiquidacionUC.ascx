<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.BorrarLiquidacionUC" %>
<%@ Register TagPrefix="cl" TagName="BorrarSeleccionUC" Src="~/CL/BorrarSeleccionUC.ascx" %>
<asp:DropDownList ID="ddlProcesoLiquidacion" runat="server" />
<asp:Button ID="btnEliminarLiquidacion" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<cl:BorrarSeleccionUC ID="ucBorrarSeleccion2" runat="server" />
