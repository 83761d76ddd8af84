<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ValidacionInformacionLaboralUC" %>
<asp:Label ID="lblTitulo" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlGrid" runat="server" />
<asp:DataGrid ID="dgLaboral" runat="server" AllowPaging="true" OnEditCommand="dgLaboral_EditCommand" OnPageIndexChanged="dgLaboral_PageIndexChanged">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Button ID="btnCambiarEstado" runat="server" OnClick="btnCambiarEstado_Click" />
<asp:Panel ID="pnlColumnasDinamicas" runat="server" />
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Button ID="btnCancelar" runat="server" OnClick="btnCancelar_Click" />
<asp:TextBox ID="txtConsecutivo" runat="server" />
<asp:TextBox ID="txtNumVinculacionRef" runat="server" />
<asp:TextBox ID="txtVinculacionDetRef" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
