<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.TiempoServicioUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:Panel ID="pnlFechaCorte" runat="server"></asp:Panel>
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:Panel ID="pnlEdadFechaStatus" runat="server"></asp:Panel>
<asp:TextBox ID="txtEdad" runat="server" />
<asp:TextBox ID="txtFechaStatus" runat="server" />
<asp:Button ID="btnCalcular" runat="server" OnClick="btnCalcular_Click" />
<asp:DataGrid ID="dgVinculaciones" runat="server" AllowPaging="true" OnPageIndexChanged="dgVinculaciones_PageIndexChanged" />
<asp:DataGrid ID="dgNovedades" runat="server" AllowPaging="true" OnPageIndexChanged="dgNovedades_PageIndexChanged" />
<asp:TextBox ID="txtTiempoTotal" runat="server" />
<asp:TextBox ID="txtTiempoAusencias" runat="server" />
<asp:TextBox ID="txtTiempoServicio" runat="server" />
<asp:Panel ID="pnlTotalSemanas" runat="server"></asp:Panel>
<asp:TextBox ID="txtTotalSemanas" runat="server" />
<asp:TextBox ID="txtTotalAnios" runat="server" />
<asp:TextBox ID="txtAjusteDias" runat="server" AutoPostBack="true" OnTextChanged="txtAjusteDias_TextChanged" />
<asp:CheckBox ID="chkCargarVinculacionesGuardadas" runat="server" />
<asp:Label ID="lblObservaciones" runat="server" />
<asp:TextBox ID="txtObservaciones" runat="server" />
<asp:LinkButton ID="lknVolver" runat="server" OnClick="lknVolver_Click" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
