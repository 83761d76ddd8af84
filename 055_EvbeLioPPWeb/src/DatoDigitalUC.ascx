<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DatoDigitalUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<input type="file" id="Archivo" runat="server" />
<asp:TextBox ID="txtNombreEmpleado" runat="server" />
<asp:Button ID="btnNuevoFolio" runat="server" />
<asp:Button ID="btnNuevoArchivo" runat="server" />
