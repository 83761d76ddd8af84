<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.DependenciaUC" %>
<asp:Label ID="lblArbolFormato" runat="server" />
<asp:Panel ID="pnlCodigoPadre" runat="server">
    <asp:TextBox ID="txtCodigoPadre" runat="server" />
</asp:Panel>
<asp:TextBox ID="txtCodigoDependencia" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipo_SelectedIndexChanged" />
<asp:CheckBox ID="chkEsGrupo" runat="server" />
<asp:CheckBox ID="chkEsActiva" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:TextBox ID="txtFechaFinal" runat="server" />
<asp:Label ID="lblActoAdministrativo" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:Label ID="lblFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:Label ID="lblNumeroActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:Label ID="lblCodAlterno" runat="server" />
<asp:TextBox ID="txtCodAlterno" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
