<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.PresupuestoUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:DropDownList ID="ddlCodPresupuestoEstado" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:HiddenField ID="hdCodPresupuesto" runat="server" />
<asp:HiddenField ID="hdOpciones" runat="server" />
