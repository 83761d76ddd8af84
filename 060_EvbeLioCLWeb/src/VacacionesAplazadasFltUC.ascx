<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesAplazadasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblAplazamiento" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
