<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.InconsistenciaHistLabFltUC" %>
<asp:TextBox ID="txtCodProceso" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodProceso" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaReporte" runat="server" />
<asp:Label ID="lblFormatoFecha" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server">
    <asp:ListItem Value="%">(todo)</asp:ListItem>
    <asp:ListItem Value="0">Ingresada</asp:ListItem>
    <asp:ListItem Value="1">Reportada</asp:ListItem>
    <asp:ListItem Value="2">Revisada</asp:ListItem>
    <asp:ListItem Value="3">Actualizada</asp:ListItem>
    <asp:ListItem Value="4">Cerrada</asp:ListItem>
    <asp:ListItem Value="5">Solicitud de Documentos</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlCodTipoInconsistencia" runat="server" />
<asp:DropDownList ID="ddlNovedad" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgProcesos" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="lkbAccion" runat="server" CommandName="Select" Text="Gestionar" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="CodInconsistenciaHistoria" />
        <asp:BoundColumn DataField="CodDepuracionProceso" />
        <asp:BoundColumn DataField="FechaReporte" DataFormatString="{0:d}" />
        <asp:BoundColumn DataField="CodEmpleado" />
        <asp:BoundColumn DataField="Nombre1" />
        <asp:BoundColumn DataField="Nombre2" />
        <asp:BoundColumn DataField="Apellido1" />
        <asp:BoundColumn DataField="Apellido2" />
        <asp:BoundColumn DataField="Novedad" />
        <asp:BoundColumn DataField="TipoInconsistencia" />
        <asp:TemplateColumn><ItemTemplate><asp:Label ID="lblEstado" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
