<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.OcurrenciaHistoriaDetalleFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:Panel ID="pnlGrado" runat="server" />
<asp:TextBox ID="txtGrado" runat="server" />
<asp:Panel ID="pnlReserva" runat="server" />
<asp:TextBox ID="txtCodEmpleadoReserva" runat="server" />
<asp:TextBox ID="txtEmpleadoReserva" runat="server" />
<asp:TextBox ID="txtFechaReserva" runat="server" />
<asp:TextBox ID="txtMotivoReserva" runat="server" />
<asp:TextBox ID="txtCodEmpleadoTitular" runat="server" />
<asp:TextBox ID="txtEmpleadoTitular" runat="server" />
<asp:TextBox ID="txtCodEmpleadoCubrimiento" runat="server" />
<asp:TextBox ID="txtEmpleadoCubrimiento" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
