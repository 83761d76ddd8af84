<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.MedicionObjetivoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlCodCalificacion" runat="server" />
<asp:DropDownList ID="ddlCodObjetivo" runat="server" />
<asp:TextBox ID="txtMedicionObjetivo" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
