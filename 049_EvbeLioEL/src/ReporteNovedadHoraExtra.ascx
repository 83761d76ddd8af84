<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ReporteNovedadHoraExtra" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtDescConcepto" runat="server" />
<asp:TextBox ID="txtFechaOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
