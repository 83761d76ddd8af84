<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.ConsultaMedicaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlCodAreaMedica" runat="server" />
<asp:DropDownList ID="ddlCodConsultaTipo" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodConsultaMotivo" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
