<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionInterpretacionUC" %>
<asp:TextBox ID="txtCodEvaluacionInterpretacion" runat="server" />
<asp:TextBox ID="txtEvaluacionInterpretacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
