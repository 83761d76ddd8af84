<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.CalificacionEvaluacion2UC" %>
<asp:DropDownList ID="ddlCodAtributoTipo" runat="server" />
<asp:TextBox ID="txtCalificacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlCodAtributo" runat="server" />
<asp:TextBox ID="txtCalificacionAnterior" runat="server" />
