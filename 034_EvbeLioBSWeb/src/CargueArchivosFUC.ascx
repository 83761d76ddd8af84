<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.CargueArchivosFUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:TextBox ID="txtCodArchivo" runat="server" />
<asp:Button ID="btnCodArchivo" runat="server" />
<asp:TextBox ID="txtArchivo" runat="server" />
<asp:TextBox ID="txtfIni" runat="server" />
<asp:TextBox ID="txtffin" runat="server" />
<asp:DataGrid ID="dgArchivosProcesados" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:DropDownList ID="ddlTipoArchivo" runat="server" />
