<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.GestionarPrestacionUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:TextBox ID="txtEstadoPrestacion" runat="server" />
<asp:Label ID="lblResultadoDallara" runat="server" />
<asp:TextBox ID="txtResultadoDallara" runat="server" />
<asp:TextBox ID="txtObservacionGALBEDEX" runat="server" />
<asp:TextBox ID="txtFechaIngreso" runat="server" />
<asp:TextBox ID="txtFechaRetiro" runat="server" />
<asp:TextBox ID="txtTotalPeriodo" runat="server" />
<asp:TextBox ID="txtTotalSalarioBase" runat="server" />
<asp:Panel ID="pnlUsuarioAsignado" runat="server"></asp:Panel>
<asp:TextBox ID="txtCodUsuarioAsignado" runat="server" AutoPostBack="true" OnTextChanged="txtCodUsuarioAsignado_TextChanged" />
<asp:Button ID="btnUsuarioAsignado" runat="server" />
<asp:TextBox ID="txtUsuarioAsignado" runat="server" />
<asp:Button ID="btnGuardar" runat="server" OnClick="btnGuardarUsuarioAsignado_Click" />
<asp:Panel ID="pnlValidacionDocumentacion" runat="server"></asp:Panel>
<asp:LinkButton ID="lnkValidacionDocumentacion" runat="server" OnClick="lnkValidacionDocumentacion_Click" />
<asp:Panel ID="pnlGestion" runat="server"></asp:Panel>
<asp:LinkButton ID="lnkHistoriaSalarial" runat="server" OnClick="lnkHistoriaSalarial_Click" />
<asp:LinkButton ID="lnkInsertarDescuentos" runat="server" OnClick="lnkInsertarDescuentos_Click" />
<asp:LinkButton ID="lnkConsultarCesantias" runat="server" OnClick="lnkConsultarCesantias_Click" />
<asp:LinkButton ID="lnkInsertarTiempoServicio" runat="server" OnClick="lnkInsertarTiempoServicio_Click" />
<asp:LinkButton ID="lnkInsertarFactorSalarial" runat="server" OnClick="lnkInsertarFactorSalarial_Click" />
<asp:LinkButton ID="lnkRespuesta" runat="server" OnClick="lnkRespuesta_Click" />
<asp:Label ID="lblMensajes" runat="server" />
