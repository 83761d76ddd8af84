<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.SolicitudTrasladoMasivoUC" %>
<asp:Button ID="btnOpciones" runat="server" />
<asp:Button ID="btnCancelar" runat="server" />
<asp:Button ID="btnAceptarOpcion" runat="server" />
<asp:DropDownList ID="ddlCodNivelDicta" runat="server" />
<asp:DropDownList ID="ddlCodAreaEducativa" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Panel ID="pnlVacanteOpcion" runat="server" />
<asp:DataGrid ID="dgSolicitudTrasladoOpcion" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodDependencia" HeaderText="Código" />
    <asp:BoundColumn DataField="Dependencia" HeaderText="Dependencia" />
    <asp:BoundColumn DataField="CodAreaEducativa" HeaderText="Código" />
    <asp:BoundColumn DataField="AreaEducativa" HeaderText="Área" />
    <asp:BoundColumn DataField="CodNivelDicta" HeaderText="Código" />
    <asp:BoundColumn DataField="NivelDicta" HeaderText="Nivel" />
    <asp:BoundColumn DataField="Opcion" HeaderText="Opción" />
  </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtCodTrasladoMasivo" runat="server" />
<asp:Button ID="btnCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtNumVinculacion" runat="server" />
<asp:Button ID="btnCodVinculacion" runat="server" />
<asp:TextBox ID="txtVinculacion" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlEsValida" runat="server" />
<asp:TextBox ID="txtCalificacion" runat="server" />
<asp:TextBox ID="txtValorCriterio" runat="server" />
<asp:LinkButton ID="lkbFormulario" runat="server" />
<asp:HiddenField ID="hdCodTrasladoMasivo" runat="server" />
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdEstado" runat="server" />
