<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.EmbargoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFechaEmbargo" runat="server" />
<asp:TextBox ID="txtCodTerceroJuzgado" runat="server" />
<asp:Button ID="btnCodTerceroJuzgado" runat="server" />
<asp:TextBox ID="txtCodTercero" runat="server" />
<asp:Button ID="btnCodTercero" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:TextBox ID="txtTerceroJuzgado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
