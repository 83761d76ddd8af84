<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.ManualCargoFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtManualCargo" runat="server" />
<asp:Button ID="btnCodManualCargo" runat="server" />
<asp:TextBox ID="txtCodManualCargo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
