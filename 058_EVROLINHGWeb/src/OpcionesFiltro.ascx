<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.OpcionesFiltroUC" %>
<asp:DropDownList ID="ddlSeleccionCampos" runat="server" />
<asp:DropDownList ID="ddlOrden" runat="server" />
<asp:DropDownList ID="ddlNoResultados" runat="server" />
<asp:CheckBox ID="ckbExportar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
