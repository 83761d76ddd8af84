<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DepuracionPlantaFlUC" %>
<asp:DataGrid ID="dgProcesos" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:TextBox ID="txtFechaDeInicio" runat="server" />
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnCodEntidadEducativa" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:TextBox ID="txtFechaDeCierre" runat="server" />
