<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ValidacionInformacionFamiliarUC" %>
<asp:Label ID="lblTitulo" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlGrid" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:DataGrid ID="dgFamiliar" runat="server" AllowPaging="true" OnEditCommand="dgFamiliar_EditCommand" OnDeleteCommand="dgFamiliar_DeleteCommand" OnItemDataBound="dgFamiliar_ItemDataBound" OnPageIndexChanged="dgFamiliar_PageIndexChanged">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="lkbEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnCambiarEstado" runat="server" OnClick="btnCambiarEstado_Click" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Panel ID="pnlColumnasDinamicas" runat="server" />
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Button ID="btnCancelar" runat="server" OnClick="btnCancelar_Click" />
<asp:TextBox ID="txtConsecutivo" runat="server" />
<asp:TextBox ID="txtConsecutivoRef" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
