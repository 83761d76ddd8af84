<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioDisfruteMasivoUC" %>
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlTipoDisfrute" runat="server" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
