<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.PeriodicidadUC" %>
<asp:HiddenField ID="hdLlave" runat="server" />
<asp:TextBox ID="txtLlave" runat="server" AutoPostBack="true" OnTextChanged="txtLlave_TextChanged" />
<asp:TextBox ID="txtFrecuencia" runat="server" />
<asp:DropDownList ID="ddlUnidadTiempo" runat="server" />
<asp:TextBox ID="txtFechaHoraEjecucion" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
