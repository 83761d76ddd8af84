<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.PerfilFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlCodPerfilVerificacion" runat="server" />
<asp:DropDownList ID="ddlCodPerfilNivelCalificacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodAtributo" runat="server" />
<asp:Button ID="btnCodAtributo" runat="server" />
<asp:TextBox ID="txtAtributo" runat="server" />
<hg:FiltroEstandarUC ID="_filtroEstandarUC" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
