<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ReglaValidacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:TextBox ID="txtCodReglaValidacion" runat="server" />
<asp:TextBox ID="txtReglaValidacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
