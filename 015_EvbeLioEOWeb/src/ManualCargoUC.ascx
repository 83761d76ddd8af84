<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.ManualCargoUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaInicio" runat="server" />
<asp:TextBox ID="txtFechaActoAdmin" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtManualCargo" runat="server" />
<asp:TextBox ID="txtNumActoAdmvo" runat="server" />
<asp:DropDownList ID="ddlCodActoAdmin" runat="server" />
<asp:TextBox ID="txtObjActoAdmin" runat="server" />
<asp:Panel ID="trNuevaEO" runat="server" />
<asp:Panel ID="trNuevaEO1" runat="server" />
<asp:Panel ID="trNuevaEO2" runat="server" />
<asp:Panel ID="trNuevaEO3" runat="server" />
