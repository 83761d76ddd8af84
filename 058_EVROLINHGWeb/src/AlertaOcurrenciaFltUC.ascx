<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.AlertaOcurrenciaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodAlerta" runat="server" />
<asp:Button ID="btnCodAlerta" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:DropDownList ID="ddlModulo" runat="server" />
<asp:DropDownList ID="ddlPrioridad" runat="server" />
<asp:TextBox ID="txtAlerta" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgDetalles" runat="server" />
