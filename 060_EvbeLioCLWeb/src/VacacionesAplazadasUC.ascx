<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VacacionesAplazadasUC" %>
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Label ID="lblTituloGrid" runat="server" />
<asp:Label ID="lblMensajeGrid" runat="server" />
<asp:GridView ID="dgVacaciones" runat="server" AutoGenerateColumns="false" OnRowDataBound="dgVacaciones_RowDataBound">
  <Columns>
    <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chkTomar" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:BoundField DataField="Periodo" />
    <asp:BoundField DataField="FechaIni" DataFormatString="{0:d}" />
    <asp:BoundField DataField="FechaFin" DataFormatString="{0:d}" />
    <asp:BoundField DataField="DiasTomados" />
    <asp:BoundField DataField="DiasTipo" />
    <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtDias" runat="server" /></ItemTemplate></asp:TemplateField>
    <asp:TemplateField><ItemTemplate><asp:TextBox ID="txtFechaIniDet" runat="server" /></ItemTemplate></asp:TemplateField>
  </Columns>
</asp:GridView>
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
