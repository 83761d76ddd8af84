<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.MovimientoPresupuestoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlCodOperacionPresupuestal" runat="server" />
<asp:TextBox ID="txtNumeroCDP" runat="server" />
<asp:TextBox ID="txtFechaMovimiento" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:Button ID="btnCodPresupuesto" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:RadioButtonList ID="rdbConfirmado" runat="server">
  <asp:ListItem Value="%" Selected="True">Todos</asp:ListItem>
  <asp:ListItem Value="S">Si</asp:ListItem>
  <asp:ListItem Value="N">No</asp:ListItem>
</asp:RadioButtonList>
