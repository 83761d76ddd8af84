<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.CargoEmpresaEnfasisUC" %>
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" />
<asp:Button ID="btnCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCodEnfasis" runat="server" />
<asp:Button ID="btnEnfasis" runat="server" />
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
