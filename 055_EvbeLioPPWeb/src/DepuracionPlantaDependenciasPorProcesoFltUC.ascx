<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DepuracionPlantaDependenciasPorProcesoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:TextBox ID="txtCiudadResidencia" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:Button ID="btnCodProceso" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:DropDownList ID="ddlEstadoProceso" runat="server" />
<asp:TextBox ID="txtFechaDeInicio" runat="server" />
<asp:DropDownList ID="ddlCodTipoProceso" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
