<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FormulaGrupoUC" %>
<asp:TextBox ID="txtCodFormulaGrupo" runat="server" />
<asp:TextBox ID="txtFormulaGrupo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:HiddenField ID="hdCodFormulaGrupo" runat="server" />
