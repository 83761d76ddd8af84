<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvalEmpleadoSeguimientoUC" %>
<asp:TextBox ID="txtFecha" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
