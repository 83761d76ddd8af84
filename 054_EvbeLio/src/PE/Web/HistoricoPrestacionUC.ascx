<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.HistoricoPrestacionUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaIngreso" runat="server" AutoPostBack="true" OnTextChanged="txtFechaIngreso_TextChanged" />
<asp:TextBox ID="txtFechaRetiro" runat="server" AutoPostBack="true" OnTextChanged="txtFechaRetiro_TextChanged" />
<asp:TextBox ID="txtNombramientoFecha" runat="server" />
<asp:TextBox ID="txtNombramientoNumero" runat="server" />
<asp:TextBox ID="txtPosesionFecha" runat="server" />
<asp:TextBox ID="txtPosesionNumero" runat="server" />
<asp:TextBox ID="txtCodEntidad" runat="server" AutoPostBack="true" OnTextChanged="txtCodEntidad_TextChanged" />
<asp:Button ID="btnEntidad" runat="server" />
<asp:TextBox ID="txtEntidad" runat="server" />
<asp:TextBox ID="txtTiempoTotal" runat="server" />
<asp:TextBox ID="txtTiempoAusencias" runat="server" AutoPostBack="true" OnTextChanged="txtTiempoAusencias_TextChanged" />
<asp:TextBox ID="txtTiempoLaborado" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
