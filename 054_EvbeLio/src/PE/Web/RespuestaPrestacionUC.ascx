<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.RespuestaPrestacionUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<asp:TextBox ID="ActivarConsiderativa" runat="server" />
<asp:TextBox ID="ActivarResolutiva" runat="server" />
<asp:TextBox ID="CodPrestacionEconomica" runat="server" />
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:DropDownList ID="ddlCodResultadoSecretaria" runat="server" />
<asp:Panel ID="pnlMotivo" runat="server"></asp:Panel>
<asp:TextBox ID="txtMotivo" runat="server" />
<asp:TextBox ID="txtEstadoPrestacion" runat="server" />
<asp:TextBox ID="txtFechaNotificacion" runat="server" />
<asp:DropDownList ID="ddlTipoNotificacion" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:Panel ID="pnlObservacionActo" runat="server"></asp:Panel>
<asp:TextBox ID="txtObservacionActo" runat="server" />
<asp:TextBox ID="txtFechaEnvioProyectoActo" runat="server" />
<asp:TextBox ID="txtFechaEnvioOrdenPago" runat="server" />
<asp:TextBox ID="txtFechaRechazadoSecretaria" runat="server" />
<asp:DropDownList ID="ddlCodActoAclaratorio" runat="server" />
<asp:TextBox ID="txtFechaActoAclaratorio" runat="server" />
<asp:TextBox ID="txtNumeroActoAclaratorio" runat="server" />
<asp:Panel ID="pnlMotivoAclaratoria" runat="server"></asp:Panel>
<asp:TextBox ID="txtMotivoActoAclaratorio" runat="server" />
<asp:Panel ID="pnlObservacionActoAclaratorio" runat="server"></asp:Panel>
<asp:TextBox ID="txtObservacionActoAclaratorio" runat="server" />
<asp:DropDownList ID="ddlCodActoRevocatoria" runat="server" />
<asp:TextBox ID="txtFechaActoRevocatoria" runat="server" />
<asp:TextBox ID="txtNumeroActoRevocatoria" runat="server" />
<asp:Panel ID="pnlMotivoRevocatoria" runat="server"></asp:Panel>
<asp:TextBox ID="txtMotivoActoRevocatoria" runat="server" />
<asp:Panel ID="pnlObservacionActoRevocatoria" runat="server"></asp:Panel>
<asp:TextBox ID="txtObservacionActoRevocatoria" runat="server" />
<asp:DropDownList ID="ddlCodActoRecurso" runat="server" />
<asp:TextBox ID="txtFechaActoRecurso" runat="server" />
<asp:TextBox ID="txtNumeroActoRecurso" runat="server" />
<asp:Panel ID="pnlMotivoRecurso" runat="server"></asp:Panel>
<asp:TextBox ID="txtMotivoActoRecurso" runat="server" />
<asp:Panel ID="pnlObservacionActoRecurso" runat="server"></asp:Panel>
<asp:TextBox ID="txtObservacionActoRecurso" runat="server" />
<asp:TextBox ID="txtFechaRecibidoActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaOrdenPagoDevuelta" runat="server" />
<asp:TextBox ID="txtFechaPago" runat="server" />
<asp:TextBox ID="txtFechaEfectoFiscal" runat="server" />
<asp:DropDownList ID="ddlCodResultadoGalbedex" runat="server" />
<asp:TextBox ID="txtObservacionGALBEDEX" runat="server" />
<asp:CheckBox ID="chkActivarGestionar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
