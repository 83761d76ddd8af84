<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CosteoLiquidacionUC" %>
<asp:DropDownList ID="ddlCodCosteoProceso" runat="server" />
<asp:CheckBoxList ID="chklstSeleccion" runat="server" />
<asp:DropDownList ID="ddlOpcion" runat="server" />
<asp:Button ID="btnCodCargo" runat="server" />
<asp:TextBox ID="txtCodCargo" runat="server" />
<asp:GridView ID="dgMensajes" runat="server" />
<asp:Button ID="btnMensajes" runat="server" />
<asp:Button ID="btnEliminar" runat="server" />
<asp:Button ID="btnLiquidar" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DataGrid ID="dtgMensajes" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
