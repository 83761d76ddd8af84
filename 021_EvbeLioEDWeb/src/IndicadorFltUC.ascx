<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.ED.Web.IndicadorFltUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnEliminar" runat="server" />
<asp:Button ID="btnEditar" runat="server" />
<asp:Button ID="btnNuevoHijo" runat="server" />
<asp:Button ID="btnNuevoGrupo" runat="server" />
<asp:ListBox ID="lstIndicadores" runat="server" />
