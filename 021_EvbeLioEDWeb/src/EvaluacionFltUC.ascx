<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionFlt" runat="server" OnItemCommand="dgEvaluacionFlt_ItemCommand" />
<asp:TextBox ID="txtDesde" runat="server" OnTextChanged="txtDesde_TextChanged" AutoPostBack="true" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
