<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DepuracionPlantaNuevoEmpleadoUC" %>
<asp:CheckBox ID="chkInconsistenciaRegistro" runat="server" />
<asp:Panel ID="paNumDocumento" runat="server" />
<asp:Panel ID="paCodProfesion" runat="server" />
<asp:Panel ID="paCodCargoEmpresa" runat="server" />
<asp:Panel ID="paCodNivelContratacion" runat="server" />
<asp:Panel ID="paCodSituacionLaboral" runat="server" />
<asp:Panel ID="paCodDependencia" runat="server" />
<asp:Panel ID="paCodAreaEducativa" runat="server" />
<asp:Panel ID="paCodNivelEducacion" runat="server" />
<asp:Panel ID="paCodNivelDicta" runat="server" />
<asp:Panel ID="paCodAreaEducativaTecnica" runat="server" />
<asp:TextBox ID="txtCODEMPLEADO" runat="server" />
<asp:TextBox ID="txtNombre1_M" runat="server" />
<asp:TextBox ID="txtNombre2_M" runat="server" />
<asp:TextBox ID="txtApellido1_M" runat="server" />
<asp:TextBox ID="txtApellido2_M" runat="server" />
<asp:TextBox ID="txtNumDocumento_M" runat="server" />
<asp:TextBox ID="txtCodProfesion_M" runat="server" />
<asp:Button ID="btnCodProfesion" runat="server" />
<asp:TextBox ID="txtProfesion_M" runat="server" />
<asp:TextBox ID="txtCodCargoEmpresa_M" runat="server" />
<asp:Button ID="btnCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa_M" runat="server" />
<asp:DropDownList ID="ddlNivelContratacion_M" runat="server" />
<asp:DropDownList ID="ddlSituacionLaboral_M" runat="server" />
<asp:TextBox ID="txtCodDependencia_M" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia_M" runat="server" />
<asp:DropDownList ID="ddlNivelEducacion_M" runat="server" />
<asp:DropDownList ID="ddlNivelDicta_M" runat="server" />
<asp:DropDownList ID="ddlAreaEducativaTecnica_M" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<input type="hidden" id="hidCODDEPURACIONPROCESO" runat="server" />
<asp:DropDownList ID="ddlAreaEducativa_M" runat="server" />
<asp:DropDownList ID="ddlCodEstadoCivil" runat="server" />
<input type="hidden" id="hidCODDEPENDENCIA" runat="server" />
