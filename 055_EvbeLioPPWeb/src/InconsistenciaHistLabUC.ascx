<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.InconsistenciaHistLabUC" %>
<asp:Panel ID="Panel1" runat="server">
<asp:DropDownList ID="ddlCodTipoInconsistencia" runat="server" />
<asp:Label ID="lbNovedad" runat="server" />
<asp:DropDownList ID="ddlCodNovedad" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:Label ID="lblFormatoFecha" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:Label ID="lblFormatoFecha1" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdmvo" runat="server" />
<asp:Label ID="lblFormatoFecha2" runat="server" />
<asp:TextBox ID="txtNumeroActoAdmvo" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodCiudadUbicacionLaboral" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodCiudadUbicacionLaboral" runat="server" />
<asp:TextBox ID="txtCiudadUbicacionLaboral" runat="server" />
<asp:TextBox ID="txtObservacionesEmpleado" runat="server" TextMode="MultiLine" />
</asp:Panel>
<asp:DropDownList ID="ddlCodAccionSecretaria" runat="server" />
<asp:TextBox ID="txtObservacionesSecretaria" runat="server" TextMode="MultiLine" />
<asp:Button ID="btnGuardar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
