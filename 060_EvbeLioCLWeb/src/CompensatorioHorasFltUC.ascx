<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioHorasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlCodTipoLimite" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Panel ID="paVinculacion" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:Button ID="btnCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:DropDownList ID="ddlGrado" runat="server" />
<asp:Panel ID="paCargoGrado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtHoras" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
