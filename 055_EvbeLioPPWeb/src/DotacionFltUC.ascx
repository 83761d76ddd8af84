<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DotacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:DropDownList ID="ddlCodElemento" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
