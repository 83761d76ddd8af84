<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.SolicitudFltUC" %>
<asp:TextBox ID="txtCodSolicitud" runat="server" />
<asp:DropDownList ID="ddlSolicitudTipo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:DataGrid ID="dtgSolicitudes" runat="server" />
