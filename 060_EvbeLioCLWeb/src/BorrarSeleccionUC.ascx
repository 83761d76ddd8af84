<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.BorrarSeleccionUC" %>
<asp:DropDownList ID="ddlOpcion" runat="server" />
<asp:TextBox ID="txtCodigo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:TextBox ID="txtDescripcion" runat="server" />
<asp:HiddenField ID="hdTipo" runat="server" />
<asp:CheckBoxList ID="clbDatos" runat="server" />
