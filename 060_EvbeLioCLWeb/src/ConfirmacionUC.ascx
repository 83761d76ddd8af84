<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ConfirmacionUC" %>
<asp:TextBox ID="txtCodNomina" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodNomina" runat="server" />
<asp:TextBox ID="txtNomina" runat="server" AutoPostBack="true" />
<asp:DataGrid ID="dgProcesoConfirmacionDet" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:BoundColumn DataField="CodProceso" />
        <asp:BoundColumn DataField="CodProceso" />
        <asp:BoundColumn DataField="Frecuencia" />
        <asp:BoundColumn DataField="FechaCorte" />
    </Columns>
</asp:DataGrid>
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:CheckBox ID="chkCorrerFrecuencia" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
