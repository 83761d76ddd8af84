<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ReporteNovedadHoraExtra" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtDescConcepto" runat="server" />
<asp:TextBox ID="txtFechaOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensaje" runat="server" />
