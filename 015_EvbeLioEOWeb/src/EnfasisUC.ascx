<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EO.Web.EnfasisUC" %>
<asp:TextBox ID="txtEnfasis" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgCargoEmpresaEnfasis" runat="server" AllowPaging="true" OnPageIndexChanged="dgCargoEmpresaEnfasis_PageIndexChanged" />
