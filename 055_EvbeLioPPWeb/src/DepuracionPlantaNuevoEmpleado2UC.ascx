<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PP.Web.DepuracionPlantaNuevoEmpleado2UC" %>
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:DropDownList ID="ddlEstadoFinal" runat="server" />
<asp:TextBox ID="txtObservacionEntidad" runat="server" />
<asp:TextBox ID="txtObservacionRector" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
