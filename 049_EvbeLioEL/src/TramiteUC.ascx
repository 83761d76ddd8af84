<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.TramiteUC" %>
<asp:DropDownList ID="ddlCodtramiteTipo" runat="server" AutoPostBack="true" />
<asp:Panel ID="pnlTramiteUserControl" runat="server" />
