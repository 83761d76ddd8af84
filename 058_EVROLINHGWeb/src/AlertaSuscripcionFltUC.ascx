<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.AlertaSuscripcionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodAlerta" runat="server" />
<asp:Button ID="btnCodAlerta" runat="server" />
<asp:TextBox ID="txtAlerta" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DropDownList ID="ddlPrioridad" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
