<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.ED.Web.EvaluacionModeloAtributoUC" %>
<asp:HiddenField ID="hdCodEvaluacionModelo" runat="server" />
<asp:HiddenField ID="hdCodCargoEmpresa" runat="server" />
<asp:HiddenField ID="hdNivelcargoEmpresa" runat="server" />
<asp:HiddenField ID="hdCodManualCargo" runat="server" />
<asp:Label ID="lblTituloForma" runat="server" />
<asp:TextBox ID="txtCodEvaluacionClase" runat="server" />
<asp:TextBox ID="txtCodEvaluacionTipo" runat="server" />
<asp:TextBox ID="txtCodigoEvaluacionModelo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtClaseEvalucacion" runat="server" />
<asp:TextBox ID="txtTipoEvaluacion" runat="server" />
<asp:TextBox ID="txtManualCargo" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoempresaDescripcion" runat="server" />
<asp:Label ID="lblNivel" runat="server" />
<asp:TextBox ID="txtNivel" runat="server" />
<asp:DataGrid ID="dgAtributosModelo" runat="server" AllowPaging="true" OnPageIndexChanged="dgAtributosModelo_PageIndexChanged" OnItemCommand="dgAtributosModelo_ItemCommand1" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodAtributo" />
    <asp:BoundColumn DataField="AtributoGrupo" />
    <asp:BoundColumn DataField="AtributoTipo" />
    <asp:BoundColumn DataField="Atributo" />
    <asp:BoundColumn DataField="EsCualificable" />
    <asp:ButtonColumn CommandName="Eliminar" Text="Eliminar" />
  </Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlGrupo" runat="server" OnSelectedIndexChanged="ddlGrupo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DropDownList ID="ddlTipo" runat="server" OnSelectedIndexChanged="ddlTipo_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataGrid ID="dgAtributo" runat="server" AllowPaging="true" OnPageIndexChanged="dgAtributo_PageIndexChanged" OnItemCommand="dgAtributo_ItemCommand" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="CodAtributo" />
    <asp:BoundColumn DataField="Atributo" />
    <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkAtributo" runat="server" /></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Agregar" Text="Agregar" />
  </Columns>
</asp:DataGrid>
<asp:Label ID="lblMensajes" runat="server" />
