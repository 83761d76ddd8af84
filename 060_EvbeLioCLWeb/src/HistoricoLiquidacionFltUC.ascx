<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.HistoricoLiquidacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodProceso" runat="server" AutoPostBack="True" />
<asp:Button ID="btnProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:DropDownList ID="ddlProcesoLiquidacionDet" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="True" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:DropDownList ID="ddlTipoConcepto" runat="server">
  <asp:ListItem Value="0" Selected="True">Todos</asp:ListItem>
  <asp:ListItem Value="I">Ingreso</asp:ListItem>
  <asp:ListItem Value="D">Deducción</asp:ListItem>
  <asp:ListItem Value="A">Aporte</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlClaseConcepto" runat="server">
  <asp:ListItem Value="0" Selected="True">Todos</asp:ListItem>
  <asp:ListItem Value="VN">Normal</asp:ListItem>
  <asp:ListItem Value="RI">Reintegro</asp:ListItem>
  <asp:ListItem Value="RJ">Reajuste</asp:ListItem>
</asp:DropDownList>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
