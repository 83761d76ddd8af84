<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.LegalizacionViaticoELUC" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<%@ Register Src="SolicitudViaticoVerUC.ascx" TagName="SolicitudViaticoVerUC" TagPrefix="uc" %>
<ajaxToolkit:CalendarExtender ID="CaltxtFecha" runat="server" />
<ajaxToolkit:Accordion ID="Accordion1" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane1" runat="server" />
<uc:SolicitudViaticoVerUC ID="ucSolicitudViatico" runat="server" />
<ajaxToolkit:AccordionPane ID="AccordionPane2" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:TextBox ID="txtValor" runat="server" OnTextChanged="txtValor_TextChanged" AutoPostBack="true" />
<asp:Label ID="lblValorReintegro" runat="server" />
<asp:TextBox ID="txtValorReintegro" runat="server" />
<asp:TextBox ID="txtVlrTerrestre" runat="server" />
<asp:Button ID="btnAceptar" runat="server" Text="Aceptar" OnClick="btnAceptar_Click" />
<asp:TextBox ID="txtAcIndex" runat="server" Text="0" />
<ajaxToolkit:AccordionPane ID="AccordionPane3" runat="server" />
<asp:DropDownList ID="ddlDocumento" runat="server" />
<input type="file" id="flArchivo" runat="server" />
<asp:Button ID="btnAgregar" runat="server" Text="Agregar" OnClick="btnAgregar_Click" />
<asp:DataGrid ID="dgDocumentos" runat="server" AutoGenerateColumns="false" OnDeleteCommand="dgDocumentos_DeleteCommand" OnItemCommand="dgDocumentos_ItemCommand" OnPageIndexChanged="dgDocumentos_PageIndexChanged" AllowPaging="true" PageSize="10">
  <Columns>
    <asp:ButtonColumn CommandName="Descargar" Text="Descargar" />
    <asp:BoundColumn DataField="CODLEGALIZACIONDOCUMENTO" HeaderText="Código" />
    <asp:BoundColumn DataField="DOCUMENTO" HeaderText="Documento" />
    <asp:BoundColumn DataField="EXTENSION" HeaderText="Tipo" />
    <asp:ButtonColumn CommandName="Delete" Text="Eliminar" />
  </Columns>
</asp:DataGrid>
<asp:Label ID="lblMensajes" runat="server" />
