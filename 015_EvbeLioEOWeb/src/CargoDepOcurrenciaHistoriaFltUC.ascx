<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.CargoDepOcurrenciaHistoriaFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
