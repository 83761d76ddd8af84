<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EstadoSaludUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleadoResponsable" runat="server" />
<asp:Button ID="btnCodEmpleadoResponsable" runat="server" />
<asp:TextBox ID="txtEmpleadoResponsable" runat="server" />
<asp:TextBox ID="txtRegistroMedico" runat="server" />
<asp:DropDownList ID="ddlCodEscalaValores" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:DataGrid ID="dgEstadoSalud" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:BoundColumn DataField="CODANAMNESIS" />
        <asp:BoundColumn DataField="CODMAESTROESCALA" />
        <asp:BoundColumn DataField="ANAMNESISTIPO" />
        <asp:BoundColumn DataField="ANAMNESIS" />
        <asp:BoundColumn DataField="UNIDAD" />
        <asp:BoundColumn DataField="MAESTROESCALA" />
        <asp:TemplateColumn><ItemTemplate><asp:DropDownList ID="ddlCodEscalaValoresDet" runat="server" /></ItemTemplate></asp:TemplateColumn>
        <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtValor" runat="server" /></ItemTemplate></asp:TemplateColumn>
        <asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtObsDet" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEstadoSalud" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlCodAnamnesisTipo" runat="server" />
<asp:HiddenField ID="hdCodEstadoSalud" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
