<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.InscripcionSubProgramaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlResultado" runat="server" />
<asp:TextBox ID="txtFechaInscripcion" runat="server" />
<asp:DropDownList ID="ddlRelacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtParticipante" runat="server" />
<asp:TextBox ID="txtNumDocumento" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtCodPrograma" runat="server" />
<asp:Button ID="btnCodPrograma" runat="server" />
<asp:TextBox ID="txtPrograma" runat="server" />
<asp:Button ID="btnCodSubPrograma" runat="server" />
<asp:TextBox ID="txtCodSubPrograma" runat="server" />
<asp:TextBox ID="txtSubPrograma" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
