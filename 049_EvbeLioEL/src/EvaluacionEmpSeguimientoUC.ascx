<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpSeguimientoUC" %>
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
