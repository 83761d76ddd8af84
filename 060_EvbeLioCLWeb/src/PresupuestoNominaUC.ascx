<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.PresupuestoNominaUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:Button ID="btnCodPresupuesto" runat="server" />
<asp:Button ID="btnGenerar" runat="server" />
<asp:TextBox ID="txtCodNomina" runat="server" />
<asp:Button ID="btnCodNomina" runat="server" />
<asp:TextBox ID="txtNomina" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
