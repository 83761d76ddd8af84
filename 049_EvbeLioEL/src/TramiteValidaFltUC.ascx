<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.TramiteValidaFltUC" %>
<asp:HiddenField ID="txtOrigenXNivelJefe" runat="server" />
<asp:DropDownList ID="ddlCodTramiteTipo" runat="server" AutoPostBack="true" />
<asp:Panel ID="pnlIncapacidades" runat="server" />
<asp:DropDownList ID="ddlAusenciaSubTipo" runat="server" />
<asp:Panel ID="pnlTraslados" runat="server" />
<asp:DropDownList ID="ddlCodTrasladoTipo" runat="server" />
<asp:DropDownList ID="ddlCodTramiteEstado" runat="server" />
<asp:TextBox ID="txtRadicadoNumero" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" Text="CodEmpleado" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DataGrid ID="dgTramiteValidaFlt" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="10" OnItemCommand="dgTramiteFlt_ItemCommand" OnEditCommand="dgTramiteValidaFlt_EditCommand">
  <Columns>
    <asp:EditCommandColumn EditText="Seleccionar" />
    <asp:ButtonColumn CommandName="Evolucion" Text="Evolución" />
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" />
<asp:Label ID="lblMensajes" runat="server" />
