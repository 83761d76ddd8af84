<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionInterpretacionDet" %>
<asp:TextBox ID="txtRangoInferior" runat="server" />
<asp:TextBox ID="txtRangoSuperior" runat="server" />
<asp:TextBox ID="txtInterpretacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionInterpretacion" runat="server" />
