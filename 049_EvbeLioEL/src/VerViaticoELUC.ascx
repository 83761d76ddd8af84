<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.VerViaticoELUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Src="SolicitudViaticoVerUC.ascx" TagName="SolicitudViaticoVerUC" TagPrefix="uc" %>
<ajaxToolkit:Accordion ID="Accordion1" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane1" runat="server" />
<uc:SolicitudViaticoVerUC ID="ucSolicitudViatico" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane2" runat="server" />
<asp:DataGrid ID="dgViatico" runat="server" OnPageIndexChanged="dgViatico_PageIndexChanged" AllowPaging="true" PageSize="10" />
<asp:Label ID="lblMensajes" runat="server" />
