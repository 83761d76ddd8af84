<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.EstructurasUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:HiddenField ID="hdMarcado" runat="server" />
<asp:TreeView ID="TreeView1" runat="server" />
<asp:Table ID="htbCategorias" runat="server" />
<asp:LinkButton ID="lnkInsertarDependencia" runat="server" />
<asp:LinkButton ID="lnkModificar" runat="server" />
<asp:LinkButton ID="lnkEliminar" runat="server" />
<asp:ListBox ID="lstCargos" runat="server" />
<asp:LinkButton ID="lnkInsertarCargo" runat="server" />
<asp:LinkButton ID="lnkModificarCargo" runat="server" />
<asp:LinkButton ID="lnkEliminarCargo" runat="server" />
