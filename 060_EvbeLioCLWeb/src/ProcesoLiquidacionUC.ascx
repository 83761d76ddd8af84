<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ProcesoLiquidacionUC" %>
<asp:CheckBox ID="chkPublicar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodNomina" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<asp:DropDownList ID="ddlPeriodo" runat="server" />
<asp:TextBox ID="txtMensaje" runat="server" />
<asp:TextBox ID="txtNomina" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:HiddenField ID="hdCodNomina" runat="server" />
<asp:Panel ID="pnlPensionados" runat="server" />
<asp:TextBox ID="txtFechaPagoEmbargos" runat="server" />
<asp:Button ID="btnConfirmarSimulacion" runat="server" />
