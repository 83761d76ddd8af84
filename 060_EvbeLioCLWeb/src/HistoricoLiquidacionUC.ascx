<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.HistoricoLiquidacionUC" %>
<asp:TextBox ID="txtCodProceso" runat="server" AutoPostBack="True" />
<asp:Button ID="btnProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:DropDownList ID="ddlProcesoLiquidacionDet" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="True" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" AutoPostBack="True" />
<asp:TextBox ID="txtCodConcepto" runat="server" AutoPostBack="True" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:DropDownList ID="ddlClaseConcepto" runat="server" AutoPostBack="True">
  <asp:ListItem Value="(todo)" Selected="True">(todo)</asp:ListItem>
  <asp:ListItem Value="VN">Normal</asp:ListItem>
  <asp:ListItem Value="RI">Reintegro</asp:ListItem>
  <asp:ListItem Value="RJ">Reajuste</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlTipoConcepto" runat="server" AutoPostBack="True">
  <asp:ListItem Value="(todo)" Selected="True">(todo)</asp:ListItem>
  <asp:ListItem Value="I">Ingreso</asp:ListItem>
  <asp:ListItem Value="D">Deducción</asp:ListItem>
  <asp:ListItem Value="A">Aporte</asp:ListItem>
</asp:DropDownList>
<asp:Label ID="lblTercero" runat="server" CssClass="FormaEtiquetaOpcional" />
<asp:TextBox ID="txtCodTercero" runat="server" AutoPostBack="True" />
<asp:Button ID="btnCodTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:CheckBox ID="chkSinHistorico" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:HiddenField ID="hdCodNomina" runat="server" />
<asp:HiddenField ID="hdCodProceso" runat="server" />
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdCodConcepto" runat="server" />
