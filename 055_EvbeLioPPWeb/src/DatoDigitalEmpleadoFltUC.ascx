<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DatoDigitalEmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtNombreEmpleado" runat="server" />
<asp:Panel ID="pnlImagenPrevia" runat="server" />
<asp:Image ID="imgVistaPrevia" runat="server" />
<asp:Label ID="lblNombre" runat="server" />
<asp:Button ID="btnDescargar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
