<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.InscripcionCursoCapacitacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DropDownList ID="ddlResultado" runat="server" />
<asp:TextBox ID="txtFechaInscripcion" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtParticipante" runat="server" />
<asp:TextBox ID="txtNumDocumento" runat="server" />
<asp:TextBox ID="txtCursoCapacitacion" runat="server" />
<asp:Button ID="btnCodCursoCapacitacion" runat="server" />
<asp:TextBox ID="txtCodCursoCapacitacion" runat="server" />
<asp:DataGrid ID="dgInscripcionCursoCapacitacionFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
