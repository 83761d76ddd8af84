<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.ObsEmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtObsEmpleadoFecha" runat="server" />
<asp:DropDownList ID="ddlCodObsEmpleadoTipo" runat="server" />
<asp:TextBox ID="txtCodEmpleadoResponsable" runat="server" />
<asp:Button ID="btnCodEmpleadoResponsable" runat="server" />
<asp:TextBox ID="txtEmpleadoResponsable" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
