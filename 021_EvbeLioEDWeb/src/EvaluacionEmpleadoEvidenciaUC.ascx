<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoEvidenciaUC" %>
<asp:TextBox ID="txtTipo" runat="server" />
<asp:Button ID="btnCodTipo" runat="server" />
<asp:TextBox ID="txtCodTpo" runat="server" />
<asp:Button ID="btnAporta" runat="server" />
<asp:TextBox ID="txtCodAporta" runat="server" />
<asp:TextBox ID="txtAporta" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnCodEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEvaluacion" runat="server" />
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtFechaInclusion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEvidencia" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoCompromisoEvidencia" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
