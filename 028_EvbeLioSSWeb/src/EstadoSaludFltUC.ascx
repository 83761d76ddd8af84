<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EstadoSaludFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFecha" runat="server" />
<asp:TextBox ID="txtRegistroMedico" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
