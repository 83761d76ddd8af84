<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.AplicarEmbargoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtCodTerceroJuzgado" runat="server" />
<asp:Button ID="btnCodTerceroJuzgado" runat="server" />
<asp:TextBox ID="txtTerceroJuzgado" runat="server" />
<asp:TextBox ID="txtCodTercero" runat="server" />
<asp:Button ID="btnCodTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:TextBox ID="txtCodIncrementoTipo" runat="server" />
<asp:Button ID="btnIncrementoTipo" runat="server" />
<asp:TextBox ID="txtIncrementoTipo" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:TextBox ID="txtFechaFinal" runat="server" />
<asp:Button ID="btnAplicarIncremento" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
