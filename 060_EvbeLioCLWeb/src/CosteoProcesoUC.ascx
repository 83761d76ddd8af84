<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CosteoProcesoUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtGradoPorDefecto" runat="server" />
<asp:Button ID="btnCodGrado" runat="server" />
<asp:TextBox ID="txtCodGrado" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:TextBox ID="txtCodCosteoProceso" runat="server" />
<asp:TextBox ID="txtCosteoProceso" runat="server" />
<asp:TextBox ID="txtMultiplicador" runat="server" />
<asp:DropDownList ID="ddlCodConceptoGrupo" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:HiddenField ID="hdCodCosteoProceso" runat="server" />
