<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IdiomaEmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodIdioma" runat="server" />
<asp:DropDownList ID="ddlCodIdiomaDestreza" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
