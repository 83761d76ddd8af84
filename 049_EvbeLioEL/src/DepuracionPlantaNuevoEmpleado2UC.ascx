<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionPlantaNuevoEmpleado2UC" %>
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<div id="Dependence" runat="server"></div>
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Button ID="btnDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:TextBox ID="txtObservacionRector" runat="server" />
<asp:Panel ID="pnlObservacionesEntidad" runat="server" />
<asp:TextBox ID="txtObservacionEntidad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:CheckBox ID="chkEsActualizacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
