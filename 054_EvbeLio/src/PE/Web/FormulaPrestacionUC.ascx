<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.FormulaPrestacionUC" %>
<asp:TextBox ID="txtCodFactor" runat="server" AutoPostBack="true" OnTextChanged="txtCodFactor_TextChanged" />
<asp:Button ID="btnFactor" runat="server" />
<asp:TextBox ID="txtFactor" runat="server" />
<asp:DropDownList ID="ddlPrestacionPrincipal" runat="server" />
<asp:DropDownList ID="ddlTipoFuncionario" runat="server" />
<asp:TextBox ID="txtPrioridad" runat="server" />
<asp:DropDownList ID="ddlTipoPromedio" runat="server" />
<asp:TextBox ID="txtPrioridadDescuento" runat="server" />
<asp:Button ID="btnOperadorSuma" runat="server" />
<asp:Button ID="btnOperadorResta" runat="server" />
<asp:Button ID="btnOperadorMultiplicar" runat="server" />
<asp:Button ID="btnOperadorDividir" runat="server" />
<asp:Button ID="btnOperadorAbrir" runat="server" />
<asp:Button ID="btnOperadorCerrar" runat="server" />
<asp:Button ID="btnOperadorMayor" runat="server" />
<asp:Button ID="btnOperadorMenor" runat="server" />
<asp:Button ID="btnOperadorIgual" runat="server" />
<asp:Button ID="btnOperadorAnd" runat="server" />
<asp:Button ID="btnOperadorOr" runat="server" />
<asp:Button ID="btnVerificar" runat="server" OnClick="btnVerificar_Click" />
<asp:TextBox ID="txtFormulaFuente" runat="server" />
<asp:ListBox ID="lstVariables" runat="server" />
<asp:ListBox ID="lstFunciones" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
