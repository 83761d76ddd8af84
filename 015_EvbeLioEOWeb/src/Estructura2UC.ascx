<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EO.Web.Estructura2UC" %>
<%@ Register TagPrefix="hg" Namespace="EVROLIN.HG.Web" Assembly="EvbeLio.Web" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnCargarNodoRaiz" runat="server" OnClick="btnCargarNodoRaiz_Click" />
<asp:Button ID="btnCargarxNodo" runat="server" OnClick="btnCargarxNodo_Click" />
<hg:TreeViewSL ID="trvEstructura" runat="server" OnComando="trvEstructura_Comando" OnSelectedNodeChanged="trvEstructura_SelectedNodeChanged" />
<asp:Label ID="lblCargos" runat="server" />
<asp:ListBox ID="lstCargos" runat="server" />
<asp:LinkButton ID="lnkInsertarCargo" runat="server" />
<asp:LinkButton ID="lnkModificarCargo" runat="server" />
<asp:LinkButton ID="lnkEliminarCargo" runat="server" />
