<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ConvenioFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DataGrid ID="dgConvenioFlt" runat="server" />
<asp:TextBox ID="txtCodInstitucion" runat="server" />
<asp:Button ID="btnCodInstitucion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtInstitucion" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtCodConvenio" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
