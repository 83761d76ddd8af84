<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.TrasladoMasivoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtFechaAplicacion" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtCodFormulario" runat="server" />
<hg:FiltroEstandarUC ID="_filtroEstandarUC" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
