<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.MovimientoPresupuestoUC" %>
<asp:CheckBox ID="chkConfirmado" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlCodOperacionPresupuestal" runat="server" />
<asp:TextBox ID="txtNumeroCDP" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:Button ID="btnCodPresupuesto" runat="server" />
<asp:TextBox ID="txtFechaMovimiento" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:HiddenField ID="hdCodPresupuesto" runat="server" />
<asp:HiddenField ID="hdCodMovimientoPresupuesto" runat="server" />
<asp:HiddenField ID="hdCodOperacionPresupuestal" runat="server" />
