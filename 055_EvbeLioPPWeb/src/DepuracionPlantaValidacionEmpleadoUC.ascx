<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DepuracionPlantaValidacionEmpleadoUC" %>
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlEstadoFuncionario" runat="server" />
<asp:Panel ID="pnlColumnasPersonal" runat="server" />
<div id="lblEmpleado" runat="server"></div>
<asp:Panel ID="pnlGridFamiliar" runat="server" />
<asp:DataGrid ID="dgFamiliar" runat="server" AllowPaging="true" OnPageIndexChanged="dgFamiliar_PageIndexChanged" OnEditCommand="dgFamiliar_EditCommand">
    <Columns>
        <asp:EditCommandColumn EditText="Ver" />
        <asp:BoundColumn DataField="consecutivo" />
    </Columns>
</asp:DataGrid>
<asp:Panel ID="pnlFamiliar" runat="server" />
<asp:Panel ID="pnlColumnasFamiliar" runat="server" />
<asp:Button ID="btnVolverFamiliar" runat="server" OnClick="btnVolverFamiliar_Click" />
<div id="lblFamiliar" runat="server"></div>
<asp:Panel ID="pnlColumnasLaboralActual" runat="server" />
<div id="lblLaboralActual" runat="server"></div>
<asp:Panel ID="pnlGridLaboralHistoria" runat="server" />
<asp:DataGrid ID="dgLaboralHistoria" runat="server" AllowPaging="true" OnPageIndexChanged="dgLaboralHistoria_PageIndexChanged" OnEditCommand="dgLaboralHistoria_EditCommand">
    <Columns>
        <asp:EditCommandColumn EditText="Ver" />
        <asp:BoundColumn DataField="consecutivo" />
    </Columns>
</asp:DataGrid>
<asp:Panel ID="pnlLaboralHistoria" runat="server" />
<asp:Panel ID="pnlColumnasLaboralHistoria" runat="server" />
<asp:Button ID="btnVolverLaboralHistoria" runat="server" OnClick="btnVolverLaboralHistoria_Click" />
<div id="lblLaboralHistoria" runat="server"></div>
<asp:TextBox ID="txtObservacionesFuncionario" runat="server" />
<asp:TextBox ID="txtObservacionesEntidad" runat="server" />
<asp:DropDownList ID="ddlEstadoEntidad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:TextBox ID="txtidTAB" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
