<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.LiquidarSeleccionUC" %>
<asp:DropDownList ID="ddlOpcion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtIniciarEn" runat="server" />
<asp:CheckBoxList ID="clbDatos" runat="server" />
<asp:CheckBox ID="chkErroneos" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:CheckBox ID="chkMarcarTodos" runat="server" AutoPostBack="true" OnCheckedChanged="chkMarcarTodos_CheckedChanged" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Panel ID="pnlRetiro" runat="server" />
<asp:Panel ID="pnlNormal" runat="server" />
<asp:Panel ID="pnlDividirEnGrupos" runat="server" />
<asp:Panel ID="pnlDividirEnGruposDesde" runat="server" />
<asp:Panel ID="pnlDividirEnGruposHasta" runat="server" />
<asp:DropDownList ID="ddlDividirEnGrupos" runat="server" />
<asp:TextBox ID="txtDesde" runat="server" />
<asp:TextBox ID="txtHasta" runat="server" />
