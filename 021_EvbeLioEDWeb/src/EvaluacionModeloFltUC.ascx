<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionModeloFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodModeloEvaluacion" runat="server" />
<asp:Button ID="btnCodModeloEvaluacion" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:Button ID="btnCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtDescripcionCargoEmpresa" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensaje" runat="server" />
