<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DatoDigitalEmpleadoUC" %>
<asp:DropDownList ID="ddlTipoDatoDigital" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtNombreEmpleado" runat="server" />
<input type="file" id="Archivo" runat="server" />
<asp:Button ID="btnInsertarDatoDigital" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
