<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.RespuestaPrestacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtFechaSolicitud" runat="server" />
<asp:TextBox ID="txtNumeroSolicitud" runat="server" />
<asp:TextBox ID="txtFechaRadicacion" runat="server" />
<asp:TextBox ID="txtNumeroRadicacion" runat="server" />
<asp:DropDownList ID="ddlGenericoPrestacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGenericoPrestacion_SelectedIndexChanged" />
<asp:DropDownList ID="ddlPrestacionPrincipal" runat="server" />
<asp:DropDownList ID="ddlClasificacion" runat="server" />
<asp:DropDownList ID="ddlEstadoPrestacion" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
