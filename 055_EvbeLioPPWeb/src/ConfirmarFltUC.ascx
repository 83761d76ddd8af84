<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.ConfirmarFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodEsquema" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:TextBox ID="txtCodUsuario" runat="server" AutoPostBack="true" />
<asp:Button ID="btnUsuario" runat="server" />
<asp:TextBox ID="txtUsuario" runat="server" />
<asp:DropDownList ID="ddlVinculacionNovedad" runat="server" />
<asp:TextBox ID="txtFechaIniLiq" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:CheckBox ID="chkSeleccionarTodos" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:DataGrid ID="dgConfirmar" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkConfirmar" runat="server" /></ItemTemplate></asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Button ID="btnAceptar" runat="server" />
