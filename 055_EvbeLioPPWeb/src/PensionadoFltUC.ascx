<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.PensionadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodTipoPension" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodTipoPension" runat="server" />
<asp:TextBox ID="txtTipoPension" runat="server" />
<asp:DropDownList ID="ddlTipoPensionado" runat="server" />
<asp:CheckBox ID="chkEsCompartida" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
