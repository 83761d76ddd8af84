<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionMetaFltUC" %>
<asp:TextBox ID="txtEvaluacionMeta" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DataGrid ID="dgEvaluacionMetaFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
