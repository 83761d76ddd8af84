<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.PerfilUC" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodAtributo" runat="server" />
<asp:Button ID="btnCodAtributo" runat="server" />
<asp:TextBox ID="txtAtributo" runat="server" />
<asp:DropDownList ID="ddlCodPerfilNivelCalificacion" runat="server" />
<asp:DropDownList ID="ddlCodPerfilVerificacion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:HiddenField ID="hdCodEmpleado" runat="server" />
<asp:HiddenField ID="hdCodAtributo" runat="server" />
