<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.PrepensionUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaSolicitud" runat="server" />
<asp:TextBox ID="txtFechaEstado" runat="server" />
<asp:TextBox ID="txtFechaAprobacion" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:CheckBoxList ID="chklstRequisitos" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodPensionTipo" runat="server" />
<asp:DropDownList ID="ddlCodPrepensionEstado" runat="server" />
