<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.GestionarSolicitudUC" %>
<asp:Label ID="lblMensaje" runat="server" />
<asp:DataGrid ID="dgPasos" runat="server" AutoGenerateColumns="false" OnItemDataBound="dgPasos_ItemDataBound">
    <Columns>
        <asp:BoundColumn DataField="CodSolicitudEstado" Visible="false" />
        <asp:BoundColumn DataField="SolicitudTipo" HeaderText="Tipo" />
        <asp:BoundColumn DataField="CodSolicitud" HeaderText="Solicitud" />
        <asp:TemplateColumn>
            <ItemTemplate><asp:LinkButton ID="cmdVer" runat="server" CommandName="Ver" Text="Ver" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:BoundColumn DataField="CodEmpleado" HeaderText="Empleado" />
        <asp:BoundColumn DataField="NumVinculacion" HeaderText="Vinculación" />
        <asp:BoundColumn DataField="FechaHoraSolicitud" HeaderText="Fecha solicitud" />
        <asp:BoundColumn DataField="FechaHoraAsignacion" HeaderText="Fecha asignación" />
        <asp:BoundColumn DataField="SolicitudEstado" HeaderText="Estado" />
        <asp:BoundColumn DataField="Observaciones" HeaderText="Observaciones" />
        <asp:TemplateColumn HeaderText="Procesar">
            <ItemTemplate><asp:CheckBox ID="chkProcesar" runat="server" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Nuevo estado">
            <ItemTemplate><asp:DropDownList ID="ddlNuevoEstado" runat="server" /></ItemTemplate>
        </asp:TemplateColumn>
        <asp:TemplateColumn HeaderText="Observaciones">
            <ItemTemplate><asp:TextBox ID="txtObservaciones" runat="server" /></ItemTemplate>
        </asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" OnClick="btnAceptar_Click" />
