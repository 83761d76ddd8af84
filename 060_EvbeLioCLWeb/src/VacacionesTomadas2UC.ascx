<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesTomadas2UC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:DataGrid ID="dgVacaciones" runat="server" AutoGenerateColumns="true">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkTomar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtTiempo" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtDinero" runat="server" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Button ID="btnCalcular" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaRetorno" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblTituloGrid" runat="server" />
<asp:Label ID="lblMensajeGrid" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DataGrid ID="dgVacacionesDisfrutadas" runat="server" />
<asp:Panel ID="pnlDisfrutadas" runat="server" />
<asp:Panel ID="pnlNovPeriodicas" runat="server" />
<asp:DataGrid ID="dgNovPeriodicas" runat="server" />
<asp:Panel ID="pnlNovOcasional" runat="server" />
<asp:DataGrid ID="dgNovOcasional" runat="server" />
<asp:CheckBox ID="chkDesligar" runat="server" />
<asp:CheckBox ID="chkEsReliq" runat="server" />
<asp:HiddenField ID="hdNumvinculacion" runat="server" />
<asp:HiddenField ID="hdProceso" runat="server" />
<asp:HiddenField ID="hdPeriodo" runat="server" />
