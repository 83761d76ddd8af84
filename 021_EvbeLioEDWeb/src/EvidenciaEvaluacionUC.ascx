<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvidenciaEvaluacionUC" %>
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvidencia" runat="server" />
<asp:CheckBoxList ID="chkAtributos" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
