<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionPlantaInconsistenciasPorEmpleado2UC" %>
<asp:Label ID="lblTitulo" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Button ID="btnDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Panel ID="pnlColumnas" runat="server" />
<asp:Panel ID="pnlEstado" runat="server" />
<asp:DropDownList ID="ddlEstadoDepuracion" runat="server" />
<asp:Panel ID="pnlObservacionesRector" runat="server" />
<asp:TextBox ID="txtObservacionRector" runat="server" />
<asp:Panel ID="pnlObservacionesEntidad" runat="server" />
<asp:TextBox ID="txtObservacionEntidad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:TextBox ID="txtTipoProceso" runat="server" />
<asp:TextBox ID="txtCodPasoValidacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
