<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.CargoDepOcurrenciaFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlEstadoOcurrencia" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" AutoPostBack="true" OnTextChanged="txtCodCargoEmpresa_TextChanged" />
<asp:Button ID="btnCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCodEnfasis" runat="server" AutoPostBack="true" OnTextChanged="txtCodEnfasis_TextChanged" />
<asp:Button ID="btnEnfasis" runat="server" />
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
