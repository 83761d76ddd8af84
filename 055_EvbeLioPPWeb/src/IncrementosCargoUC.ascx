<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IncrementosCargoUC" %>
<asp:TextBox ID="txtFechaIncremento" runat="server" />
<asp:DropDownList ID="ddlCodEsquemaGrupo" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:CheckBox ID="chkVerificar" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:CheckBox ID="chkActualizar" runat="server" />
<asp:CheckBox ID="chkInactivos" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
