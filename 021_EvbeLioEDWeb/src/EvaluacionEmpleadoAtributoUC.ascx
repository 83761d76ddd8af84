<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.EvaluacionEmpleadoAtributoUC" %>
<asp:DropDownList ID="ddlCodAtributo" runat="server" />
<asp:TextBox ID="txtPuntaje" runat="server" />
<asp:TextBox ID="txtCalificacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:DropDownList ID="ddlCodAtributoTipo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgEvaluacionEmpleadoElementoFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnNuevo" runat="server" />
<asp:Label ID="lblTitulo" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
