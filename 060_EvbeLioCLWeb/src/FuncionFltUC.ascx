<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FuncionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFuncion" runat="server" />
<asp:DropDownList ID="ddlTabla" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodFuncion" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
