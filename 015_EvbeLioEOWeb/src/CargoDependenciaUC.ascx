<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.CargoDependenciaUC" %>
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:Button ID="btnCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlDedicacionLaboral" runat="server" />
<asp:TextBox ID="txtOcurrencia" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:CheckBox ID="chkCerrarAnterior" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:TextBox ID="txtFechaFinal" runat="server" />
<asp:Label ID="lblActoAdministrativo" runat="server" />
<asp:Label ID="lblFechaActoAdministrativo" runat="server" />
<asp:Label ID="lblNumeroActoAdministrativo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Panel ID="pnlFiltroOcurrencias" runat="server" />
<asp:DataGrid ID="dgCargoDependenciaEnfasis" runat="server" AllowPaging="true" OnEditCommand="dgCargoDependenciaEnfasis_EditCommand" OnCancelCommand="dgCargoDependenciaEnfasis_CancelCommand"
    OnDeleteCommand="dgCargoDependenciaEnfasis_DeleteCommand" OnItemDataBound="dgCargoDependenciaEnfasis_ItemDataBound" OnPageIndexChanged="dgCargoDependenciaEnfasis_PageIndexChanged">
    <Columns>
        <asp:EditCommandColumn EditText="Modificar" />
        <asp:ButtonColumn CommandName="Cancel" Text="Historia" />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Panel ID="pnlLinkAgregarOcurrencia" runat="server" />
<asp:LinkButton ID="lkbAgregarOcurrencia" runat="server" OnClick="lkbAgregarOcurrencia_Click" />
<asp:Panel ID="pnlControlOcurrenciaEnfasis" runat="server" />
<asp:Button ID="btnAgregar" runat="server" OnClick="btnAgregar_Click" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:TextBox ID="txtModoOcurrencia" runat="server" />
<asp:CheckBox ID="chkMostrarEliminadas" runat="server" AutoPostBack="true" OnCheckedChanged="chkMostrarEliminadas_CheckedChanged" />
<asp:Button ID="btnCancelarOcurrencia" runat="server" OnClick="btnCancelarOcurrencia_Click" />
<asp:DropDownList ID="ddlPlantaViabilizadaTipo" runat="server" />
<asp:Panel ID="pnlOcurrenciaExistente" runat="server" />
<asp:TextBox ID="txtCodDependenciaExistente" runat="server" />
<asp:TextBox ID="txtDependenciaExistente" runat="server" />
<asp:TextBox ID="txtCodOcurrenciaExistente" runat="server" AutoPostBack="true" OnTextChanged="txtCodOcurrenciaExistente_TextChanged" />
<asp:LinkButton ID="lkbAgregarExistente" runat="server" OnClick="lkbAgregarExistente_Click" />
<asp:Button ID="btnAgregarExistente" runat="server" OnClick="btnAgregarExistente_Click" />
<asp:Button ID="btnCancelarExistente" runat="server" OnClick="btnCancelarExistente_Click" />
<asp:HiddenField ID="hdBloquearBarra" runat="server" />
<asp:Panel ID="pnlDocentesDirectivosDocentes" runat="server" />
<asp:DropDownList ID="ddlJornada" runat="server" />
<asp:DropDownList ID="ddlNivelDicta" runat="server" />
<asp:DropDownList ID="ddlProyecto" runat="server" />
<asp:TextBox ID="txtPerfil" runat="server" />
<asp:Panel ID="pnlAdministrativos" runat="server" />
<asp:DropDownList ID="ddlGrado" runat="server" />
<asp:TextBox ID="txtNivelJerarquico" runat="server" />
<asp:TextBox ID="txtCodFuncion" runat="server" AutoPostBack="true" OnTextChanged="txtCodFuncion_TextChanged" />
<asp:Button ID="btnFuncion" runat="server" />
<asp:TextBox ID="txtFuncion" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:CheckBox ID="chkEsReserva" runat="server" AutoPostBack="true" OnCheckedChanged="chkEsReserva_CheckedChanged" />
<asp:Panel ID="pnlReserva" runat="server" />
<asp:TextBox ID="txtCodEmpleadoReserva" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleadoReserva_TextChanged" />
<asp:Button ID="btnEmpleadoReserva" runat="server" />
<asp:TextBox ID="txtEmpleadoReserva" runat="server" />
<asp:TextBox ID="txtFechaReserva" runat="server" />
<asp:TextBox ID="txtOcurrenciaAnterior" runat="server" />
<asp:DropDownList ID="ddlMotivoCambio" runat="server" />
<asp:TextBox ID="txtObservacionesCambio" runat="server" />
