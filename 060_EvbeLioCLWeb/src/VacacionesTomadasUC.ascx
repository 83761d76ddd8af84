<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesTomadasUC" %>
<asp:TextBox ID="txtProceso" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaRetorno" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgVacaciones" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="NumVinculacion" />
    <asp:BoundColumn DataField="Periodo" />
    <asp:BoundColumn DataField="Dias" />
    <asp:BoundColumn DataField="DiasTipo" />
    <asp:BoundColumn DataField="FechaIni" DataFormatString="{0:d}" />
    <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkTomar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtTiempo" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtDinero" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="Estado" />
    <asp:BoundColumn DataField="Proceso" />
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtIniDis" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtFinDis" runat="server" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnCalcular" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
