<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleado2FltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionMotivo" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
