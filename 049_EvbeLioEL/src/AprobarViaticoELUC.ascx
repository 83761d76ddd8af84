<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.AprobarViaticoELUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Src="SolicitudViaticoVerUC.ascx" TagName="SolicitudViaticoVerUC" TagPrefix="uc" %>
<ajaxToolkit:Accordion ID="Accordion1" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane1" runat="server" />
<uc:SolicitudViaticoVerUC ID="ucSolicitudViatico" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane2" runat="server" />
<asp:RadioButtonList ID="rbAprobarRechazar" runat="server" OnSelectedIndexChanged="rbAprobarRechazar_SelectedIndexChanged" AutoPostBack="true">
  <asp:ListItem Value="A" Text="Aprobar" Selected="True" />
  <asp:ListItem Value="R" Text="Rechazar" />
</asp:RadioButtonList>
<asp:Label ID="lblMotivoRechazo" runat="server" />
<asp:DropDownList ID="ddlMotivoRechazo" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
