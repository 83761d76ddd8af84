<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.AusenciaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:DropDownList ID="ddlCodAusenciaTipo" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlCodAusenciaSubTipo" runat="server" />
<asp:DropDownList ID="ddlCodAusenciaEstado" runat="server"><asp:ListItem Value="">(todo)</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlEsProrroga" runat="server"><asp:ListItem Value="">(todo)</asp:ListItem><asp:ListItem Value="S">Si</asp:ListItem><asp:ListItem Value="N">No</asp:ListItem></asp:DropDownList>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:LinkButton ID="cmdAnular" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
