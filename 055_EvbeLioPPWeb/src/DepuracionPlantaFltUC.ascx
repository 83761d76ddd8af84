<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DepuracionPlantaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtFechaDeInicio" runat="server" />
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnCodProceso" runat="server" />
<asp:DropDownList ID="ddlCodTipoProceso" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
