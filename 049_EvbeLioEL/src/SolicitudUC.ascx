<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.SolicitudUC" %>
<asp:Panel ID="Panel1" runat="server" />
<asp:DropDownList ID="ddlTipoSolicitud" runat="server" />
<asp:FileUpload ID="solArchivo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensaje" runat="server" />
