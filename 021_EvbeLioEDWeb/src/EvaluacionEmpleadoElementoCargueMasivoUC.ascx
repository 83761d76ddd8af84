<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoElementoCargueMasivoUC" %>
<asp:Button ID="btnCargar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<input type="file" id="inFile" runat="server" />
<asp:DropDownList ID="ddlSeparador" runat="server" />
<asp:TextBox ID="txtSeparador" runat="server" />
<asp:TextBox ID="txtRetorno" runat="server" />
<asp:LinkButton ID="lkbRetorno" runat="server" />
<asp:TextBox ID="txtErroneos" runat="server" />
<asp:TextBox ID="txtAceptados" runat="server" />
<asp:TextBox ID="txtProcesados" runat="server" />
<asp:Panel ID="pnlResultados" runat="server"></asp:Panel>
<asp:TextBox ID="txtServer" runat="server" />
<asp:RadioButton ID="rdbCalificar" runat="server" />
<asp:RadioButton ID="rdbConcertar" runat="server" />
<asp:LinkButton ID="lkbAbrirGuia" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
