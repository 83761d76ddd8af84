<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoCompromisoAdministrativoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlCodAtributoTipo" runat="server" />
<asp:DropDownList ID="ddlCodAtributo" runat="server" />
<asp:TextBox ID="txtCompromisoEditado" runat="server" />
<asp:TextBox ID="txtMeta" runat="server" />
<asp:TextBox ID="txtFechaMeta" runat="server" />
<asp:TextBox ID="txtCriterio" runat="server" />
<asp:TextBox ID="txtPuntaje" runat="server" />
<asp:TextBox ID="txtCalificacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnEvidencia" runat="server" />
<asp:Label ID="lblEvidencia" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoCompromisoEvidencia" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlCodAtributo1" runat="server" />
<asp:Label ID="lblCriterios" runat="server" />
<asp:TextBox ID="txtPuntajeAnt" runat="server" />
<asp:TextBox ID="txtCalificacionAnt" runat="server" />
