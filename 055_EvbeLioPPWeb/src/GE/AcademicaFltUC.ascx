<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.AcademicaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodTipoEstudio" runat="server" />
<asp:DropDownList ID="ddlCodModalidadAcademica" runat="server" />
<asp:DropDownList ID="ddlCodAreaConocimiento" runat="server" />
<asp:DropDownList ID="ddlCodNivelEducacion" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
