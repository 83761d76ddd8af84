<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CosteoProcesoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCosteoProceso" runat="server" />
<asp:Button ID="btnCodCosteoProceso" runat="server" />
<asp:TextBox ID="txtGradoPorDefecto" runat="server" />
<asp:Button ID="btnCodGrado" runat="server" />
<asp:TextBox ID="txtCodGrado" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:DropDownList ID="ddlCodConceptoGrupo" runat="server" />
<asp:TextBox ID="txtCodCosteoProceso" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
