<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.IndicadorUC" %>
<asp:TextBox ID="txtIndicador" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:DropDownList ID="ddlCodMetodoCalificacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodPadre" runat="server" />
<asp:CheckBox ID="chkEsGrupo" runat="server" />
<asp:TextBox ID="txtNivel" runat="server" />
<asp:TextBox ID="txtCodIndicador" runat="server" />
<asp:DropDownList ID="ddlCodArbolFormato" runat="server" />
<asp:TextBox ID="txtNumHijos" runat="server" />
