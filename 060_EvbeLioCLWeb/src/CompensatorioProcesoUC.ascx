<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioProcesoUC" %>
<asp:DropDownList ID="ddlAnio" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server">
  <asp:ListItem Value="01">Enero</asp:ListItem>
  <asp:ListItem Value="02">Febrero</asp:ListItem>
  <asp:ListItem Value="03">Marzo</asp:ListItem>
  <asp:ListItem Value="04">Abril</asp:ListItem>
  <asp:ListItem Value="05">Mayo</asp:ListItem>
  <asp:ListItem Value="06">Junio</asp:ListItem>
  <asp:ListItem Value="07">Julio</asp:ListItem>
  <asp:ListItem Value="08">Agosto</asp:ListItem>
  <asp:ListItem Value="09">Septiembre</asp:ListItem>
  <asp:ListItem Value="10">Octubre</asp:ListItem>
  <asp:ListItem Value="11">Noviembre</asp:ListItem>
  <asp:ListItem Value="12">Diciembre</asp:ListItem>
</asp:DropDownList>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
