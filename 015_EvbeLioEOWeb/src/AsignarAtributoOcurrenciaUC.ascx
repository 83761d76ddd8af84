<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.AsignarAtributoOcurrenciaUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgAtributosAsignados" runat="server">
  <Columns>
    <asp:TemplateColumn>
      <ItemTemplate>
        <asp:CheckBox ID="chkAtributoAsignado" runat="server" AutoPostBack="true" OnCheckedChanged="chkAtributoAsignado_CheckedChanged" />
        <asp:TextBox ID="txtFechaFin" runat="server" />
        <asp:DropDownList ID="ddlCodActoAdmin1" runat="server" />
        <asp:TextBox ID="txtNumeroActoAdmin1" runat="server" />
        <asp:TextBox ID="txtFechaActoAdmin1" runat="server" />
        <asp:TextBox ID="txtObjActo1" runat="server" />
      </ItemTemplate>
    </asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:DataGrid ID="dgAtributo" runat="server">
  <Columns>
    <asp:TemplateColumn>
      <ItemTemplate>
        <asp:CheckBox ID="chkAtributo" runat="server" AutoPostBack="true" OnCheckedChanged="chkAtributo_CheckedChanged" />
        <asp:CheckBox ID="chkActualizar" runat="server" AutoPostBack="true" OnCheckedChanged="chkActualizar_CheckedChanged" />
        <asp:TextBox ID="txtFechaIni" runat="server" />
        <asp:DropDownList ID="ddlCodActoAdmin2" runat="server" />
        <asp:TextBox ID="txtNumActoAdmin2" runat="server" />
        <asp:TextBox ID="txtFechaActoAdmin2" runat="server" />
        <asp:TextBox ID="txtObjActo2" runat="server" />
      </ItemTemplate>
    </asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnBuscarAtributos" runat="server" />
<asp:DropDownList ID="ddlGrupo" runat="server" />
<asp:DropDownList ID="ddlManualCargo" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:TextBox ID="txtAtributo" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:TextBox ID="txtCodigoCargo" runat="server" />
<asp:Button ID="btnCodigoCargo" runat="server" />
<asp:Label ID="lblTituloForma" runat="server" />
<asp:Label ID="lblCargo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnAdicionar" runat="server" />
<asp:Button ID="btnEliminar" runat="server" />
<asp:DropDownList ID="ddlCodActoAdmin1" runat="server" />
<asp:DropDownList ID="ddlCodActoAdmin2" runat="server" />
<asp:TextBox ID="txtObjActo1" runat="server" />
<asp:TextBox ID="txtObjActo2" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodOcurrencia" runat="server" />
<asp:DataGrid ID="dgAtributosActualizados" runat="server" />
<asp:DataGrid ID="dgAtributosEliminados" runat="server" />
<div id="lbaEliminados" runat="server"></div>
<div id="lbActualizados" runat="server"></div>
<div id="PanelDataGrid" runat="server"></div>
<asp:Button ID="btnOcultar" runat="server" OnClick="btnOcultar_Click" />
<asp:TextBox ID="txtFechaActoAdmin" runat="server" />
<asp:TextBox ID="txtNumActoAdmin" runat="server" />
