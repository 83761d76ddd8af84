<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DepuracionPlantaRegistrarInconsistenciasFlUC" %>
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:TextBox ID="txtFechaDeCorte" runat="server" />
<asp:TextBox ID="txtCodProceso" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFechaDeInicio" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:DataGrid ID="dgEmpleados" runat="server" />
<asp:TextBox ID="txtCodDependencia" runat="server" />
<asp:TextBox ID="txtDependencia" runat="server" />
<asp:DropDownList ID="ddlEstadoRegistro" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:Button ID="btnVolver" runat="server" />
