<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.IncapacidadesFltUC" %>
<asp:DropDownList ID="ddlAusenciaSubTipo" runat="server" />
<asp:TextBox ID="txtCodTramite" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaIni" runat="server" />
<asp:Panel ID="pnlEntidad" runat="server"></asp:Panel>
<asp:TextBox ID="txtCodTercero" runat="server" />
<asp:Button ID="btnTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:DropDownList ID="ddlCodTramitePaso" runat="server" />
<asp:Panel ID="pnlIncapaciades" runat="server"></asp:Panel>
<asp:DataGrid ID="dgIncapacidadesFlt" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevaIncap" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
