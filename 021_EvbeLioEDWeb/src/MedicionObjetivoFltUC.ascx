<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.MedicionObjetivoFltUC" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEvaluacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgMedicionObjetivoFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlCodObjetivo" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodCalificacion" runat="server" />
