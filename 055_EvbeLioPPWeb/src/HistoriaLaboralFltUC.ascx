<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.HistoriaLaboralFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCargo" runat="server" />
<asp:DropDownList ID="ddlCodOcupacionTipo" runat="server" />
<asp:DropDownList ID="ddlEmpresaTipo" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
