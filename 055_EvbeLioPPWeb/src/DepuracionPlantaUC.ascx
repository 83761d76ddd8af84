<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DepuracionPlantaUC" %>
<asp:HiddenField ID="hdCodDepuracionProceso" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlTipoProceso" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoProceso_SelectedIndexChanged" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:TextBox ID="txtFechaReporte" runat="server" />
<asp:TextBox ID="txtFechaRevision" runat="server" />
<asp:Panel ID="pnlBloquearComprobante" runat="server" />
<asp:CheckBox ID="chkEsRestrictivo" runat="server" />
<asp:Panel ID="pnlPasosValidacion" runat="server" />
<asp:CheckBox ID="chkSeleccionaTodoPasos" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleccionaTodo_CheckedChanged" />
<asp:CheckBoxList ID="chkListPasos" runat="server" AutoPostBack="true" OnSelectedIndexChanged="chkListPasos_SelectedIndexChanged" />
<asp:Label ID="lblCriterios" runat="server" />
<asp:Panel ID="pnlInfoPersonal" runat="server" />
<asp:CheckBox ID="chkSeleccionaTodoPersonal" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleccionaTodo_CheckedChanged" />
<asp:CheckBoxList ID="chkListPersonal" runat="server" />
<asp:Panel ID="pnlInfoLaboralActual" runat="server" />
<asp:CheckBox ID="chkSeleccionaTodoLaboral" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleccionaTodo_CheckedChanged" />
<asp:CheckBoxList ID="chkListLaboral" runat="server" />
<asp:Panel ID="pnlInfoLaboralHistoria" runat="server" />
<asp:CheckBox ID="chkSeleccionaTodoLaboralHistoria" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleccionaTodo_CheckedChanged" />
<asp:CheckBoxList ID="chkListLaboralHistoria" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
