<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FormulaUC" %>
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:DropDownList ID="ddlCodFormulaGrupo" runat="server" />
<asp:TextBox ID="txtPrioridad" runat="server" />
<asp:DropDownList ID="ddlTipoRetact" runat="server" />
<asp:Button ID="btnVerificar" runat="server" />
<asp:ListBox ID="lstConceptos" runat="server" />
<asp:ListBox ID="lstFunciones" runat="server" />
<asp:ListBox ID="lstVariables" runat="server" />
<asp:Panel ID="pnlListas" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFormula" runat="server" />
<input type="button" id="btnOperadorSuma" runat="server" />
<input type="button" id="btnOperadorResta" runat="server" />
<input type="button" id="btnOperadorMultiplicar" runat="server" />
<input type="button" id="btnOperadorDividir" runat="server" />
<input type="button" id="btnOperadorAbrir" runat="server" />
<input type="button" id="btnOperadorCerrar" runat="server" />
<input type="button" id="btnOperadorMayor" runat="server" />
<input type="button" id="btnOperadorMenor" runat="server" />
<input type="button" id="btnOperadorIgual" runat="server" />
<input type="button" id="btnOperadorAnd" runat="server" />
<input type="button" id="btnOperadorOr" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtClaseConcepto" runat="server" />
<asp:HiddenField ID="hdCodFormulaGrupo" runat="server" />
<asp:HiddenField ID="hdCodConcepto" runat="server" />
