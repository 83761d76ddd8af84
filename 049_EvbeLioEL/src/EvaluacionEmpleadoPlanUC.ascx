<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.EvaluacionEmpleadoPlanUC" %>
<asp:TextBox ID="txtEvaluacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlGrupo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGrupo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlTipo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTipo_SelectedIndexChanged" />
<asp:DropDownList ID="ddlAtributo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAtributo_SelectedIndexChanged" />
<asp:TextBox ID="txtPuntajeAtributo" runat="server" />
<asp:TextBox ID="txtFechaElaboracion" runat="server" />
<asp:TextBox ID="txtAcciones" runat="server" />
<asp:Button ID="btnGuardar" runat="server" OnClick="btnGuardar_Click" />
<asp:Button ID="btnEliminar" runat="server" OnClick="btnEliminar_Click" />
<asp:Button ID="btnVolver" runat="server" OnClick="btnVolver_Click" />
<asp:Label ID="lblMensajes" runat="server" />
