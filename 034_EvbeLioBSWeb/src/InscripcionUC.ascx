<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.InscripcionUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:DropDownList ID="ddlCodPrograma" runat="server" />
<asp:DropDownList ID="ddlCodSubPrograma" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodConvenio" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:DropDownList ID="ddlTipoDoc" runat="server" />
<asp:TextBox ID="txtNumDocInscripcion" runat="server" />
<asp:TextBox ID="txtNombreInscrito" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server" />
<asp:TextBox ID="txtFechaInscripcion" runat="server" />
<asp:TextBox ID="txtValorEmpleado" runat="server" />
<asp:Label ID="lblTipoInscripcion" runat="server" />
<asp:DropDownList ID="ddlResultado" runat="server" />
<asp:Label ID="lblConsultas" runat="server" />
<asp:ListBox ID="lstConsultas" runat="server" />
<asp:Label ID="lblEmpleado" runat="server" />
<asp:Label ID="lblRelacion" runat="server" />
<asp:Label ID="lblTipoDocumento" runat="server" />
<asp:Label ID="lblNumDocumento" runat="server" />
<asp:Label ID="lblParticipante" runat="server" />
<asp:DropDownList ID="ddlTipoInscripcion" runat="server" />
<asp:Panel ID="PnlEmpleado" runat="server"></asp:Panel>
