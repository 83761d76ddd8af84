<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.EvaluacionEvidencias2UC" %>
<asp:HiddenField ID="hdCodSecuenciaEvaluacion" runat="server" />
<asp:HiddenField ID="hdModoForm" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvidenciaTipo" runat="server" />
<asp:TextBox ID="txtEvidencia" runat="server" />
<asp:TextBox ID="TxtDescripcion" runat="server" />
<asp:TextBox ID="txtFechaInclusion" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblmensaje" runat="server" />
