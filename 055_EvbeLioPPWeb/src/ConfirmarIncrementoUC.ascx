<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.ConfirmarIncrementoUC" %>
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:CheckBox ID="chkActualizar" runat="server" />
