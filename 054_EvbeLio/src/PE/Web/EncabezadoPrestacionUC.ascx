<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.EncabezadoPrestacionUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtGenericoPrestacion" runat="server" />
<asp:TextBox ID="txtPrestacionPrincipal" runat="server" />
<asp:TextBox ID="txtCargo" runat="server" />
<asp:TextBox ID="txtGrado" runat="server" />
<asp:TextBox ID="txtRegimenPension" runat="server" />
<asp:TextBox ID="txtRegimenCesantias" runat="server" />
<asp:TextBox ID="txtTipoVinculacion" runat="server" />
<asp:TextBox ID="txtConPasivo" runat="server" />
<asp:TextBox ID="txtSituadoFiscal" runat="server" />
