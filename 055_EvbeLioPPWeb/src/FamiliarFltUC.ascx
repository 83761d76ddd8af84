<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.FamiliarFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConsecutivo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtNumDoc" runat="server" />
<asp:DropDownList ID="ddlTipoDocumento" runat="server" />
<asp:TextBox ID="txtNombre" runat="server" />
<asp:DropDownList ID="ddlCodParentesco" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
