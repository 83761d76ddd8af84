<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.TablaMaestraUC" %>
<asp:Table ID="tbColumnas" runat="server" />
<asp:TextBox ID="txtReg" runat="server" />
<asp:Label ID="lblRegs" runat="server" />
<asp:Button ID="btnAnterior" runat="server" Text="Anterior" />
<asp:Button ID="btnSiguiente" runat="server" Text="Siguiente" />
<asp:Button ID="btnEliminar" runat="server" Text="Eliminar" />
<asp:Button ID="btnNuevo" runat="server" Text="Nuevo" />
<asp:Button ID="btnGuardar" runat="server" Text="Guardar" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Label ID="lblTabla" runat="server" />
