<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.NovIncapacidadFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtDiagnostico" runat="server" />
<asp:TextBox ID="txtCodDiagnostico" runat="server" />
<asp:Button ID="btnCodDiagnostico" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
