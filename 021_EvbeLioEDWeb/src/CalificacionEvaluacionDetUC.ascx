<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.CalificacionEvaluacionDetUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodCalificacion" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DataGrid ID="dgCalificacion" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodIndicador" />
    <asp:BoundColumn DataField="Indicador" />
    <asp:TemplateColumn><ItemTemplate><asp:DropDownList ID="ddlCodNivelCalificacion" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtValorCalificacion" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtObsDestacar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtObsMejorar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtLimitaciones" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="Porcentaje" />
    <asp:BoundColumn DataField="CodMetodoCalificacion" />
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
