<%@ Control Language="C#" AutoEventWireup="false" Inherits="EVROLIN.HG.Web.ConsultaAuditoria" %>
<asp:TextBox ID="tbx_fini" runat="server" />
<asp:TextBox ID="tbx_ffin" runat="server" />
<asp:DropDownList ID="drp_modulos" runat="server" />
<asp:Button ID="btn_consulta" runat="server" />
<asp:DataGrid ID="DataGrid1" runat="server" />
<asp:DropDownList ID="drp_usuarios" runat="server" />
<asp:Button ID="btn_CodEmpleado" runat="server" />
<asp:TextBox ID="txt_CodEmpleado" runat="server" />
<asp:TextBox ID="txt_Empleado" runat="server" />
<asp:Button ID="btn_accionesaud" runat="server" />
<asp:TextBox ID="tbx_descipcion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="tbx_accion" runat="server" />
<asp:DropDownList ID="cbx_accion" runat="server" />
