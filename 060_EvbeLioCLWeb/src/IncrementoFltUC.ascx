<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.IncrementoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodIncremento" runat="server" />
<asp:Button ID="btnIncremento" runat="server" />
<asp:TextBox ID="txtIncremento" runat="server" />
<asp:DropDownList ID="ddlCodIncrementoTipo" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
