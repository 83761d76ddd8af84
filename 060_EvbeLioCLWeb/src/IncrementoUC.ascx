<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.IncrementoUC" %>
<asp:DropDownList ID="ddlCodIncrementoTipo" runat="server" />
<asp:DropDownList ID="ddlCodEsquema" runat="server" />
<asp:HiddenField ID="hdCodIncremento" runat="server" />
<asp:HiddenField ID="hdEstado" runat="server" />
<asp:TextBox ID="txtIncremento" runat="server" />
<asp:Label ID="lblValor" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:DropDownList ID="ddlTipoValor" runat="server" />
<asp:Label ID="lblValorBase" runat="server" />
<asp:TextBox ID="txtValorBase" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" />
<asp:TextBox ID="txtFechaFinal" runat="server" />
<asp:Panel ID="pnlEsquema" runat="server" />
<asp:Label ID="lblCodEsquema" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
