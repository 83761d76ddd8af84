<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.PuntoEmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodCategoriaPunto" runat="server" />
<asp:DropDownList ID="ddlCodSubCategoriaPunto" runat="server" />
<asp:TextBox ID="txtFechaAsignacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
