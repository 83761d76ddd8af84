<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.EL.DepuracionPlantaInexistenteUC" %>
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtProceso" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:DropDownList ID="ddlMotivo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMotivo_SelectedIndexChanged" />
<asp:Panel ID="pnlOtros" runat="server" />
<asp:TextBox ID="txtOtros" runat="server" />
<asp:TextBox ID="txtObservacionRector" runat="server" />
<asp:Panel ID="pnlObservacionesEntidad" runat="server" />
<asp:TextBox ID="txtObservacionEntidad" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
