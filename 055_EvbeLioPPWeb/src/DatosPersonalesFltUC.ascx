<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DatosPersonalesFltUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:DataGrid ID="dgEmpleadoFlt" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnEditCommand="dgEmpleadoFlt_EditCommand" OnPageIndexChanged="dgEmpleadoFlt_PageIndexChanged">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
    <asp:BoundColumn DataField="CODEMPLEADO" HeaderText="Empleado" />
    <asp:BoundColumn DataField="NUMVINCULACION" HeaderText="Vinculación" />
    <asp:BoundColumn DataField="VINCULACIONDET" HeaderText="Detalle" />
    <asp:BoundColumn DataField="EMPLEADO" HeaderText="Nombre" />
    <asp:BoundColumn DataField="FECHAINI" HeaderText="Fecha inicial" />
    <asp:BoundColumn DataField="FECHAFIN" HeaderText="Fecha final" />
  </Columns>
</asp:DataGrid>
