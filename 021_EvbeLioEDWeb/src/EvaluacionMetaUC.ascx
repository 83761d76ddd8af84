<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionMetaUC" %>
<asp:TextBox ID="txtCodEvaluacionMeta" runat="server" />
<asp:TextBox ID="txtCalificacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEvaluacionMeta" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
