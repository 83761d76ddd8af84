<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DepuracionPlantaRevisarInconsistenciasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtNumDocumento" runat="server" />
<asp:TextBox ID="txtFechaDeInicio" runat="server" />
<asp:TextBox ID="txtNombre1" runat="server" />
<asp:TextBox ID="txtApellido1" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Button ID="btnReportar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:Button ID="btnCodDependencia" runat="server" />
<asp:DropDownList ID="ddlEstadoEmp" runat="server" />
<asp:DropDownList ID="ddlEstadoEmpFinal" runat="server" />
<asp:Button ID="btnCodProceso" runat="server" />
<asp:DropDownList ID="ddlCodTipoProceso" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
