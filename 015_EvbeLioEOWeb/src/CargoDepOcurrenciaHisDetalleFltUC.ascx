<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.CargoDepOcurrenciaHisDetalleFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
