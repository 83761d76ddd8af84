<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.ProgramaSaludFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlModalidad" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtProgramaSalud" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
