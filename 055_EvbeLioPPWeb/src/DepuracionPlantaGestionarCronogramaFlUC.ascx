<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DepuracionPlantaGestionarCronogramaFlUC" %>
<%@ Register TagPrefix="hg" TagName="OpcionesFiltroUC" Src="~/HG/OpcionesFiltro.ascx" %>
<asp:TextBox ID="txtCodProceso" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodProceso" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:OpcionesFiltroUC ID="OpcionesFiltroUC" runat="server" />
<asp:DataGrid ID="dgDepuracion" runat="server" AutoGenerateColumns="false" AllowPaging="true">
  <Columns>
    <asp:EditCommandColumn EditText="Editar" />
    <asp:BoundColumn DataField="codDepuracionProceso" HeaderText="Proceso" />
    <asp:BoundColumn DataField="codestado" HeaderText="Estado" />
  </Columns>
</asp:DataGrid>
