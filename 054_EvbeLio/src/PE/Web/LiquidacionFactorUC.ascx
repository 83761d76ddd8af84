<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.LiquidacionFactorUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:DropDownList ID="ddlMetodoCalculo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMetodoCalculo_SelectedIndexChanged" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Button ID="btnCalcular" runat="server" OnClick="btnCalcular_Click" />
<asp:LinkButton ID="lkbVolver" runat="server" OnClick="lkbVolver_Click" />
<asp:Button ID="btnNomina" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlDetalle" runat="server"></asp:Panel>
<asp:DataGrid ID="dgDetalle" runat="server" AllowPaging="true" OnPageIndexChanged="dgDetalle_PageIndexChanged" />
<asp:Panel ID="pnlDetalleXAnio" runat="server"></asp:Panel>
<asp:DataGrid ID="dgDetalleXAnio" runat="server" AllowPaging="true" OnPageIndexChanged="dgDetalleXAnio_PageIndexChanged" />
