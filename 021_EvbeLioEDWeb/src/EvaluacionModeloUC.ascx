<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.ModeloEvaluacionUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodigoEvaluacionModelo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlClaseEvaluacion" runat="server" OnSelectedIndexChanged="ddlClaseEvaluacion_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlTipoEvaluacion" runat="server" />
<asp:DropDownList ID="ddlManualCargo" runat="server" OnSelectedIndexChanged="ddlManualCargo_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtCodigoCargo" runat="server" OnTextChanged="txtCodigoCargo_TextChanged" AutoPostBack="true" />
<asp:Button ID="btnCodigoCargo" runat="server" />
<asp:TextBox ID="txtCargoempresaDescripcion" runat="server" />
<asp:DropDownList ID="ddlCargoEmpresaNivel" runat="server" />
<asp:LinkButton ID="lnkDetalle" runat="server" OnClick="lnkDetalle_Click" />
<asp:Button ID="btnCrearModeloEvaluacion" runat="server" OnClick="btnCrearModeloEvaluacion_Click" />
<asp:Label ID="lblMensaje" runat="server" />
