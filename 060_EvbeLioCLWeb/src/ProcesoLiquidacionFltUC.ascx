<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ProcesoLiquidacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtNomina" runat="server" />
<asp:DropDownList ID="ddlPeriodo" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<asp:DataGrid ID="dgProcesoLiquidacionDetFlt" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEditar" runat="server" CommandName="Edit" Text="Editar" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn><ItemTemplate><asp:LinkButton ID="cmdEliminar" runat="server" CommandName="Delete" Text="Eliminar" /></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="CodNomina" />
    <asp:BoundColumn DataField="CodProcesoLiquidacionDet" />
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnNuevoProcesoLiquidacionDet" runat="server" />
<asp:HiddenField ID="hdCodNomina" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
