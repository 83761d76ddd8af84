<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.CalificacionEvaluacion2FltUC" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DataGrid ID="dgCalificacionEvaluacion2Flt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:Table ID="Table2" runat="server" />
<asp:LinkButton ID="lbkNuevaContribucion" runat="server" />
<asp:DataGrid ID="dgContribucionesFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:LinkButton ID="lbkNuevaEvidencia" runat="server" />
<asp:DataGrid ID="dgEvidenciasFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
