<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionFltUC1" %>
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:DropDownList ID="ddlEvaluacionClase" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtDesde" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionFlt" runat="server" />
