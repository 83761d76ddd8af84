<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.VariableEsquemaUC" %>
<asp:TextBox ID="txtVariable" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:TextBox ID="txtFechaFin" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:DropDownList ID="ddlCodEsquema" runat="server" />
<asp:TextBox ID="txtCodVariable" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:Button ID="btnCodVariable" runat="server" />
<asp:HiddenField ID="hdCodVariableSecuencia" runat="server" />
