<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoPlanUC" %>
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlGrupo" runat="server" />
<asp:DropDownList ID="ddlTipo" runat="server" />
<asp:DropDownList ID="ddlAtributo" runat="server" />
<asp:TextBox ID="txtPuntajeAtributo" runat="server" />
<asp:TextBox ID="txtFechaElaboracion" runat="server" />
<asp:TextBox ID="txtAcciones" runat="server" />
<asp:Button ID="btnGuardar" runat="server" />
<asp:Button ID="btnEliminar" runat="server" />
<asp:Button ID="btnVolver" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
