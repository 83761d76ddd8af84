<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.EjecucionProgramaSaludUC" %>
<asp:TextBox ID="txtCodEjecucionProgramaSalud" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:DropDownList ID="ddlTipoEntidad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodProgramaSalud" runat="server" />
<asp:Button ID="btnCodEmpleadoResponsable" runat="server" />
<asp:TextBox ID="txtCodEmpleadoResponsable" runat="server" />
<asp:CheckBox ID="chkParticipanNoAfiliados" runat="server" />
<asp:CheckBox ID="chkParticipanBeneficiarios" runat="server" />
<asp:CheckBox ID="chkParticipanAfiliados" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEntidadProgramaSalud" runat="server" />
<asp:Button ID="btnNuevo" runat="server" />
<asp:DataGrid ID="dgParticipanteFlt" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <Columns>
        <asp:EditCommandColumn EditText="Editar" />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
        <asp:BoundColumn DataField="NumDocParticipante" />
        <asp:BoundColumn DataField="Nombre" />
        <asp:BoundColumn DataField="Empleado" />
        <asp:BoundColumn DataField="Relacion" />
    </Columns>
</asp:DataGrid>
<asp:HiddenField ID="hdCodEjecucionProgramaSalud" runat="server" />
<asp:HiddenField ID="hdCodProgramaSalud" runat="server" />
