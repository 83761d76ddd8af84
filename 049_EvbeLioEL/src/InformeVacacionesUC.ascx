<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.InformeVacacionesUC" %>
<asp:Label ID="lblEmpleado" runat="server" />
<asp:Label ID="lblNumDoc" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgVacacionesDisfrutadas" runat="server" />
<asp:DataGrid ID="dgVacacionesPendientes" runat="server" />
<asp:DataGrid ID="dgVacacionesAplazadas" runat="server" />
<asp:DataGrid ID="dgVacacionesRetiro" runat="server" />
<asp:Label ID="lblEntidad" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:Panel ID="pnlDisfrutadas" runat="server"></asp:Panel>
<asp:Panel ID="pnlAplazadas" runat="server"></asp:Panel>
<asp:Panel ID="pnlPendientes" runat="server"></asp:Panel>
<asp:Panel ID="pnlRetiro" runat="server"></asp:Panel>
