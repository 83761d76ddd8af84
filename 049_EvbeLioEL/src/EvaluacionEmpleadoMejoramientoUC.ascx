<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoMejoramientoUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<ajaxToolkit:CalendarExtender ID="CaltxtFechaInclusion" runat="server" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtAspectos" runat="server" />
<asp:TextBox ID="txtAccion" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtFechaInclusion" runat="server" />
<asp:CheckBox ID="chkContinuarInsertando" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
