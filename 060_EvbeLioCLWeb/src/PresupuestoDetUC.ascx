<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.PresupuestoDetUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:Button ID="btnCodCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:DropDownList ID="ddlCodFuentePresupuestal" runat="server" />
<asp:DropDownList ID="ddlCodUnidadPresupuestal" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:Button ID="btnCodPresupuesto" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtApropiacionInicial" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:HiddenField ID="hdCodPresupuesto" runat="server" />
<asp:HiddenField ID="hdCodUnidadPresupuestal" runat="server" />
<asp:HiddenField ID="hdCodFuentePresupuestal" runat="server" />
<asp:HiddenField ID="hdCodCuentaPresupuestal" runat="server" />
<asp:HiddenField ID="hdOpciones" runat="server" />
