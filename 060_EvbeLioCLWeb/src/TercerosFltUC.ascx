<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.TercerosFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodTercero" runat="server" AutoPostBack="true" OnTextChanged="txtCodTercero_TextChanged" />
<asp:Button ID="btnCodTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:DropDownList ID="ddlTipoPersona" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
