<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioEmpleadoHorasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodVinculacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodVinculacion" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
