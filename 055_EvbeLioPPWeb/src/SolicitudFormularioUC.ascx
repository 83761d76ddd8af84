<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.SolicitudFormularioUC" %>
<%@ Register TagPrefix="hg" TagName="EntradaDatosUC" Src="~/HG/EntradaDatosUC.ascx" %>
<asp:TextBox ID="txtTrasladoMasivo" runat="server" />
<asp:TextBox ID="txtVinculacion" runat="server" />
<asp:Button ID="btnGuardarCalificacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="LblNumVinculacion" runat="server" />
<asp:Label ID="lblCodTrasladoMasivo" runat="server" />
<asp:Panel ID="pnlControles" runat="server" />
<hg:EntradaDatosUC ID="ucEntradaDatos" runat="server" />
