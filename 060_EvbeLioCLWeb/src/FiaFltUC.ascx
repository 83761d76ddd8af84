<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FiaFltUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlPeriodo" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<asp:DropDownList ID="ddlCodTipoPlanilla" runat="server" />
<asp:DropDownList ID="ddlCodTipo" runat="server" />
<asp:DropDownList ID="ddlCodModo" runat="server" />
<asp:DropDownList ID="ddlCodEsquemaGrupo" runat="server" />
<asp:DropDownList ID="ddlCodGrupoProcedencia" runat="server" />
<asp:DropDownList ID="ddlCodEstado" runat="server" />
<asp:CheckBox ID="chkPlanillaAdicional" runat="server" />
<asp:Panel ID="pnlPeriodoProceso" runat="server" />
<asp:TextBox ID="txtPeriodoFormulario" runat="server" />
<asp:TextBox ID="txtPeriodoSecFormulario" runat="server" />
<asp:Button ID="btnPeriodoSecFormulario" runat="server" />
<asp:Button ID="btnGenerar" runat="server" />
<asp:Button ID="btnAplicarEstado" runat="server" />
