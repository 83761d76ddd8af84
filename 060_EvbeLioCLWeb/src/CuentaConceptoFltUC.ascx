<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CuentaConceptoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" AutoPostBack="true" OnTextChanged="txtCodConcepto_TextChanged" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
