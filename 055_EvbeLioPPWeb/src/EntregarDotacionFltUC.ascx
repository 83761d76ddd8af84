<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.EntregarDotacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlCodDotacionEntrega" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:Button ID="btnCargar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
