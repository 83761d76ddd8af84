<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.ReservarOcurrenciaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodOcurrencia" runat="server" AutoPostBack="true" OnTextChanged="txtCodOcurrencia_TextChanged" />
<asp:Button ID="btnOcurrencia" runat="server" />
<asp:TextBox ID="txtOcurrencia" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
