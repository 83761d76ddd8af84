<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.DatoDigitalXEmbargoUC" %>
<asp:TextBox ID="txtCodActividad" runat="server" />
<asp:TextBox ID="txtActividad" runat="server" />
<asp:DropDownList ID="ddlTipoDatoDigital" runat="server" />
<input type="file" id="flArchivo" runat="server" />
<asp:Button ID="btnAgregar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgDatoDigital" runat="server" />
<asp:Panel ID="pnlImagenPrevia" runat="server" />
<asp:Image ID="imgVistaPrevia" runat="server" />
<asp:Label ID="lblNombre" runat="server" />
<asp:Button ID="btnDescargar" runat="server" />
