<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.AtributoOcurrenciaFltUC" %>
<%@ Register TagPrefix="eo" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<eo:FiltroEstandarUC ID="FiltroEstandarUC2" runat="server" />
<asp:DataGrid ID="dgOcurrencia" runat="server" Visible="false">
    <Columns><asp:EditCommandColumn EditText="Seleccionar" /></Columns>
</asp:DataGrid>
