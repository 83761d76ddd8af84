<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.FavoritosAdminUC" %>
<asp:TextBox ID="txtMenuFavorito" runat="server" />
<asp:TextBox ID="txtUrl" runat="server" />
<asp:CheckBox ID="chkNoMenu" runat="server" />
<asp:Button ID="btnAgregar" runat="server" Text="Agregar" />
<asp:ListBox ID="lstFavoritos" runat="server" />
<asp:Button ID="btnEliminar" runat="server" Text="Eliminar" />
<asp:Button ID="txtCerrar" runat="server" Text="Cerrar" />
<asp:Label ID="lblMensajes" runat="server" />
