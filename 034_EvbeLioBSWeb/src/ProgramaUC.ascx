<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ProgramaUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodResponsable" runat="server" />
<asp:TextBox ID="txtCodResponsable" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<asp:TextBox ID="txtNumeroNiveles" runat="server" />
<asp:TextBox ID="txtIntensidad" runat="server" />
<asp:DropDownList ID="ddlCodMedidaTiempo" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:Label ID="lblActualizaHojaVida" runat="server" />
<asp:DropDownList ID="ddlCodModalidadAcademica" runat="server" />
<asp:DropDownList ID="ddlCodAreaConocimiento" runat="server" />
<asp:TextBox ID="txtCodInstitucion" runat="server" />
<asp:Button ID="btnCodInstitucion" runat="server" />
<asp:TextBox ID="txtInstitucion" runat="server" />
<asp:CheckBox ID="chkAcreditado" runat="server" />
<asp:CheckBox ID="chkActualizaHojaVida" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:TextBox ID="txtCodIcfes" runat="server" />
<asp:TextBox ID="txtCodPrograma" runat="server" />
<asp:CheckBox ID="chkConfirmacion" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
