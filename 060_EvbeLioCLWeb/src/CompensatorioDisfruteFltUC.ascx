<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioDisfruteFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlTipoDisfrute" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
