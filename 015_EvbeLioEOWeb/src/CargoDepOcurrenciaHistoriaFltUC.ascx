<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.CargoDepOcurrenciaHistoriaFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" AutoPostBack="true" OnTextChanged="txtCodOcurrencia_TextChanged" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
