<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CompensatorioDisfruteUC" %>
<asp:Button ID="btnAceptar" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:DropDownList ID="ddlTipoDisfrute" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:TextBox ID="txtActoAdministrativoFecha" runat="server" />
<asp:TextBox ID="txtActoAdministrativoNumero" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtHoras" runat="server" />
<asp:TextBox ID="txtSecuencia" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdSecuencia" runat="server" />
