<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PE.Web.HistoricoPrestacionUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaIngreso" runat="server" />
<asp:TextBox ID="txtFechaRetiro" runat="server" />
<asp:TextBox ID="txtNombramientoFecha" runat="server" />
<asp:TextBox ID="txtNombramientoNumero" runat="server" />
<asp:TextBox ID="txtPosesionFecha" runat="server" />
<asp:TextBox ID="txtPosesionNumero" runat="server" />
<asp:TextBox ID="txtCodEntidad" runat="server" />
<asp:Button ID="btnEntidad" runat="server" />
<asp:TextBox ID="txtEntidad" runat="server" />
<asp:TextBox ID="txtTiempoTotal" runat="server" />
<asp:TextBox ID="txtTiempoAusencias" runat="server" />
<asp:TextBox ID="txtTiempoLaborado" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
