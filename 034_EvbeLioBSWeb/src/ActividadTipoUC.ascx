<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.ActividadTipoUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:DropDownList ID="ddlCodActividadGrupo" runat="server" />
<asp:TextBox ID="txtActividadTipo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodActividadTipo" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
