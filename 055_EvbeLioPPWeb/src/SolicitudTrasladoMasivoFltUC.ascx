<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.SolicitudTrasladoMasivoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:Button ID="btnCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtVinculacion" runat="server" />
<asp:Button ID="btnCodVinculacion" runat="server" />
<asp:TextBox ID="txtCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtNumVinculacion" runat="server" />
<asp:RadioButtonList ID="rdbValida" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
