<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.BS.Web.CargueArchivoInstitucion" %>
<asp:DropDownList ID="ddlSeparador" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtProcesados" runat="server" />
<asp:TextBox ID="txtAceptados" runat="server" />
<asp:TextBox ID="txtErroneos" runat="server" />
<asp:LinkButton ID="lkbRetorno" runat="server" />
<asp:TextBox ID="txtRetorno" runat="server" />
<asp:Panel ID="pnlResultados" runat="server"></asp:Panel>
<input type="file" id="inFile" runat="server" />
<asp:DropDownList ID="ddlTipoArchivo" runat="server" />
