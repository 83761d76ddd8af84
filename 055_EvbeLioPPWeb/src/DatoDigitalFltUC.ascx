<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DatoDigitalFltUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DataGrid ID="dgArchivoFlt" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtNombreEmpleado" runat="server" />
<asp:Panel ID="pnlImagenPrevia" runat="server" />
<asp:Image ID="imgVistaPrevia" runat="server" />
<asp:Label ID="lblNombre" runat="server" />
<asp:HyperLink ID="hlkDescargar" runat="server" />
