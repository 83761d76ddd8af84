<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.AsignacionTrasladosUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:Button ID="btnCodTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtFechaAplicacion" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:Label ID="lblNumeroActoAdministrativo" runat="server" />
<asp:Label ID="lblFechaActoAdministrativo" runat="server" />
<asp:Label ID="lblActoAdministrativo" runat="server" />
<asp:TextBox ID="txtCodTrasladoMasivo" runat="server" />
