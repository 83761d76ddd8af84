<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioPrioridadFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtPrioridad" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
