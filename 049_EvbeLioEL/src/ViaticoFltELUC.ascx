<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.ViaticoFltELUC" %>
<asp:TextBox ID="txtCodSolicitudViatico" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" OnTextChanged="txtCodEmpleado_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<input type="button" id="btnEmpleado" runat="server" value="..." />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:DropDownList ID="ddlTipoRubro" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" OnTextChanged="txtCodDependencia_TextChanged" AutoPostBack="true" />
<asp:TextBox ID="txtDependencia" runat="server" />
<input type="button" id="btnDependencia" runat="server" value="..." />
<asp:DropDownList ID="ddlProcesoTarea" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server">
  <asp:ListItem Value="" Text="(todo)" />
  <asp:ListItem Value="P" Text="En proceso" />
  <asp:ListItem Value="A" Text="Aprobada" />
  <asp:ListItem Value="R" Text="Rechazada" />
</asp:DropDownList>
<asp:DropDownList ID="ddlVigencia" runat="server" />
<asp:Button ID="btnBuscar" runat="server" Text="Buscar" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgViatico" runat="server" AutoGenerateColumns="false" OnItemCommand="dgViatico_ItemCommand" OnPageIndexChanged="dgViatico_PageIndexChanged" AllowPaging="true" PageSize="10">
  <Columns>
    <asp:ButtonColumn CommandName="Ver" Text="Ver" />
    <asp:ButtonColumn CommandName="Aprobar" Text="Aprobar" />
    <asp:BoundColumn DataField="CODSOLICITUDVIATICO" HeaderText="Solicitud" />
    <asp:BoundColumn DataField="EMPLEADO" HeaderText="Empleado" />
    <asp:BoundColumn DataField="FECHAINI" HeaderText="Desde" />
    <asp:BoundColumn DataField="FECHAFIN" HeaderText="Hasta" />
    <asp:BoundColumn DataField="PROCESOTAREA" HeaderText="Tarea" />
    <asp:BoundColumn DataField="TOTALVIATICO" HeaderText="Total" />
  </Columns>
</asp:DataGrid>
