<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ParticipanteFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:Button ID="btnCodEquipo" runat="server" />
<asp:TextBox ID="txtCodEquipo" runat="server" />
<asp:DropDownList ID="ddlTipoDoc" runat="server" />
<asp:TextBox ID="txtNumDocParticipante" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtEquipo" runat="server" />
<asp:TextBox ID="txtParticipante" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlActividad" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="TxtCodActividad1" runat="server" />
<asp:Button ID="BtnActividad" runat="server" />
<asp:TextBox ID="TxtActividad" runat="server" />
<asp:TextBox ID="txtCodActividad" runat="server" />
<asp:Button ID="btnCodActividad" runat="server" />
<asp:TextBox ID="txtActividad2" runat="server" />
