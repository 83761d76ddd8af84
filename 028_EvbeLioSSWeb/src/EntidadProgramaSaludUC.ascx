<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EntidadProgramaSaludUC" %>
<asp:HiddenField ID="hdCodEntidadProgramaSalud" runat="server" />
<asp:TextBox ID="txtCodEntidadProgramaSalud" runat="server" />
<asp:TextBox ID="txtCodEntidadDeSalud" runat="server" />
<asp:Button ID="btnCodEntidadDeSalud" runat="server" />
<asp:TextBox ID="txtEntidadDeSalud" runat="server" />
<asp:TextBox ID="txtLinkAcceso" runat="server" />
<asp:TextBox ID="txtAnio" runat="server" />
<asp:DropDownList ID="ddlCodMes" runat="server" />
<asp:TextBox ID="txtSaldoIncapacidad" runat="server" />
<asp:TextBox ID="txtSaldoLicencias" runat="server" />
<asp:TextBox ID="txtSaldoAcumulado" runat="server" />
<asp:DataGrid ID="dgHistorico" runat="server" />
<asp:Button ID="btnGuardar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
