<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.EnfasisFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodEnfasis" runat="server" />
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
