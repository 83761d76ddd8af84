<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.PrestacionEconomicaELFltUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:TextBox ID="txtFechaSolicitud" runat="server" />
<ajaxToolkit:CalendarExtender ID="ctxtFechaSolicitud" runat="server" />
<asp:TextBox ID="txtNumeroSolicitud" runat="server" />
<asp:TextBox ID="txtFechaRadicacionNURF" runat="server" />
<ajaxToolkit:CalendarExtender ID="ctxtFechaRadicacionNURF" runat="server" />
<asp:TextBox ID="txtNumeroRadicacionNURF" runat="server" />
<asp:DropDownList ID="ddlGenericoPrestacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGenericoPrestacion_SelectedIndexChanged" />
<asp:DropDownList ID="ddlPrestacionPrincipal" runat="server" />
<asp:DropDownList ID="ddlClasificacion" runat="server" />
<asp:DropDownList ID="ddlEstadoPrestacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgSolicitarPrestacion" runat="server" AllowPaging="true" OnCancelCommand="dgSolicitarPrestacion_CancelCommand" OnPageIndexChanged="dgSolicitarPrestacion_PageIndexChanged" />
