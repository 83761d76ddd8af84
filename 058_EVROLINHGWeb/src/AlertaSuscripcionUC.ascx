<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.AlertaSuscripcionUC" %>
<asp:TextBox ID="txtCodAlerta" runat="server" />
<asp:Button ID="btnCodAlerta" runat="server" />
<asp:TextBox ID="txtAlerta" runat="server" />
<asp:DropDownList ID="ddlUnidadTiempo" runat="server" />
<asp:DropDownList ID="ddlPrioridad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtUsuarioResponsable" runat="server" AutoPostBack="true" OnTextChanged="txtUsuarioResponsable_TextChanged" />
<asp:Button ID="btnUsuarioResponsable" runat="server" />
<asp:Button ID="btnUsuarioSupervisor" runat="server" />
<asp:TextBox ID="txtUsuarioSupervisor" runat="server" AutoPostBack="true" OnTextChanged="txtUsuarioSupervisor_TextChanged" />
<asp:TextBox ID="txtDescripcionUsuarioResponsable" runat="server" />
<asp:TextBox ID="txtDescripcionUsuarioSupervisor" runat="server" />
<asp:RadioButtonList ID="rblEnviarCorreo" runat="server" />
<asp:HiddenField ID="hdCodConexion" runat="server" />
<asp:HiddenField ID="hdCodAlerta" runat="server" />
<asp:TextBox ID="txtFrecuencia" runat="server" />
<asp:TextBox ID="txtFechaHoraEjecucion" runat="server" />
