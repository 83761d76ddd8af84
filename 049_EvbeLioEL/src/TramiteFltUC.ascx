<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.TramiteFltUC" %>
<asp:HiddenField ID="txtCodDependencia" runat="server" />
<asp:DropDownList ID="ddlCodTramiteTipo" runat="server" AutoPostBack="true" />
<asp:Panel ID="pnlIncapacidades" runat="server" />
<asp:DropDownList ID="ddlAusenciaSubTipo" runat="server" />
<asp:Panel ID="pnlTraslados" runat="server" />
<asp:DropDownList ID="ddlCodTrasladoTipo" runat="server" />
<asp:TextBox ID="txtRadicadoNumero" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" Text="CodEmpleado" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DataGrid ID="dgTramiteFlt" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="10" OnDeleteCommand="dgTramiteFlt_DeleteCommand" OnEditCommand="dgTramiteFlt_EditCommand" OnItemCommand="dgTramiteFlt_ItemCommand">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
    <asp:ButtonColumn CommandName="Delete" Text="Desistir" />
    <asp:ButtonColumn CommandName="Evolucion" Text="Evolución" />
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:LinkButton ID="lkbNuevo" runat="server" Text="Nuevo" />
<asp:Label ID="lblMensajes" runat="server" />
