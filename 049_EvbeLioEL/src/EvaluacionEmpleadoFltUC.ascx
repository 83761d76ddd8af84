<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoFltUC" %>
<asp:TextBox ID="txtMensajeConcertacion" runat="server" />
<asp:TextBox ID="txtMensajeSeguimiento1" runat="server" />
<asp:TextBox ID="txtMensajeSeguimiento2" runat="server" />
<asp:TextBox ID="txtMensajeCalificacion" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCodEvaluacion_SelectedIndexChanged" />
<asp:TextBox ID="txtCodEmpleadoEvaluador" runat="server" />
<asp:TextBox ID="txtEmpleadoEvaluador" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click1" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoFlt" runat="server" AutoGenerateColumns="false" AllowPaging="true" OnItemCommand="dgEvaluacionEmpleadoFlt_ItemCommand" OnPageIndexChanged="dgEvaluacionEmpleadoFlt_PageIndexChanged">
  <Columns>
    <asp:ButtonColumn CommandName="Evidencia" Text="Evidencia" />
    <asp:ButtonColumn CommandName="Evaluar" Text="Evaluar" />
    <asp:ButtonColumn CommandName="PlanDesarrollo" Text="Plan de desarrollo" />
    <asp:BoundColumn DataField="codempleado" HeaderText="Código" />
    <asp:BoundColumn DataField="nombreevaluado" HeaderText="Evaluado" />
    <asp:BoundColumn DataField="dependencia" HeaderText="Dependencia" />
    <asp:BoundColumn DataField="evaluacionorigen" HeaderText="Evaluación origen" />
    <asp:BoundColumn DataField="PorcentajeEvaluado" HeaderText="% evaluado" />
    <asp:BoundColumn DataField="Secuencia" HeaderText="Secuencia" />
  </Columns>
</asp:DataGrid>
