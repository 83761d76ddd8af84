<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ProcesoLiquidacionDetUC" %>
<asp:TextBox ID="txtCodNomina" runat="server" />
<asp:TextBox ID="txtCodProcesoLiquidacionDet" runat="server" />
<asp:DropDownList ID="ddlCodProceso" runat="server" />
<asp:DropDownList ID="ddlCodFrecuencia" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConceptoGrupo" runat="server" />
<asp:Button ID="btnCodConceptoGrupo" runat="server" />
<asp:TextBox ID="txtCodConceptoGrupo" runat="server" />
<asp:HiddenField ID="hdCodNomina" runat="server" />
<asp:HiddenField ID="hdCodProcesoLiquidacionDet" runat="server" />
<asp:Label ID="lblFecha" runat="server" />
<asp:Label ID="lblGrupoConcepto" runat="server" />
<asp:Label ID="lblFrecuencia" runat="server" />
