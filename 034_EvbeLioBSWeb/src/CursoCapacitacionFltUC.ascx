<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.CursoCapacitacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:TextBox ID="txtCodEmpleadoResponsable" runat="server" />
<asp:Button ID="btnCodEmpleadoResponsable" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaHoraIni" runat="server" />
<asp:TextBox ID="txtFechaHoraFin" runat="server" />
<asp:DropDownList ID="ddlCodMedidaTiempo" runat="server" />
<asp:DropDownList ID="ddlCodModalidadAcademica" runat="server" />
<asp:DropDownList ID="ddlCodAreaConocimiento" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:DropDownList ID="ddlTipoCurso" runat="server" />
<asp:DataGrid ID="dgCursoCapacitacionFlt" runat="server">
    <Columns>
        <asp:BoundColumn />
        <asp:BoundColumn />
        <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:TextBox ID="txtCursoCapacitacion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodCurso" runat="server" />
<asp:Button ID="btnCodCurso" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
