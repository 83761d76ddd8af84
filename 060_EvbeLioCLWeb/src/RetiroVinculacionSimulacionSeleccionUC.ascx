<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.RetiroVinculacionSimulacionSeleccionUC" %>
<asp:DropDownList ID="ddlOpcion" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:CheckBoxList ID="clbDatos" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Label ID="lblNombre" runat="server" />
<asp:CheckBox ID="chkSeleccionaTodo" runat="server" AutoPostBack="true" OnCheckedChanged="chkSeleccionaTodo_CheckedChanged" />
