<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.TrasladoNovUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:Label ID="lblObs" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:DropDownList ID="ddlVinculacionOrigen" runat="server" />
<asp:DropDownList ID="ddlVinculacionDestino" runat="server" />
<asp:DropDownList ID="ddlNovedades" runat="server" />
<asp:Label ID="lblNovedades" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
