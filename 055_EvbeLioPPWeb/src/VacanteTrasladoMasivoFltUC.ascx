<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.VacanteTrasladoMasivoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:Button ID="btnCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodTrasladoMasivo" runat="server" />
<asp:DropDownList ID="ddlCodAreaEducativa" runat="server" />
<asp:DropDownList ID="ddlCodNivelDicta" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
