<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.CargoEmpresaEnfasisUC" %>
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" AutoPostBack="true" OnTextChanged="txtCodCargoEmpresa_TextChanged" />
<asp:Button ID="btnCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCodEnfasis" runat="server" AutoPostBack="true" OnTextChanged="txtCodEnfasis_TextChanged" />
<asp:Button ID="btnEnfasis" runat="server" />
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
