<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.PuntoEmpleadoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" OnTextChanged="txtEmpleado_TextChanged" />
<asp:DropDownList ID="ddlCodCategoriaPunto" runat="server" />
<asp:DropDownList ID="ddlCodSubCategoriaPunto" runat="server" />
<asp:TextBox ID="txtFechaAsignacion" runat="server" AutoPostBack="true" OnTextChanged="txtFechaAsignacion_TextChanged" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Panel ID="pnlPuntos" runat="server" />
<asp:DropDownList ID="ddlTipoPunto" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:DropDownList ID="ddlDecreto" runat="server" />
<asp:TextBox ID="txtFechaResolucion" runat="server" />
<asp:TextBox ID="txtNumeroResolucion" runat="server" />
<asp:TextBox ID="txtPuntoAcumulado" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtFechaAplicacion" runat="server" AutoPostBack="true" OnTextChanged="txtFechaAplicacion_TextChanged" />
<asp:TextBox ID="txtPuntoTotal" runat="server" />
<asp:TextBox ID="txtPuntoDinero" runat="server" AutoPostBack="true" OnTextChanged="txtPuntoDinero_TextChanged" />
<asp:TextBox ID="txtMaximoPunto" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodSubCategoriaPunto" runat="server" />
<asp:HiddenField ID="hdFechaAsignacion" runat="server" />
