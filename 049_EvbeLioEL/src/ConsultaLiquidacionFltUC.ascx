<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.ConsultaLiquidacionFltUC" %>
<asp:TextBox ID="txtPeriodo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<asp:DataGrid ID="dtgLiquidaciones" runat="server" />
