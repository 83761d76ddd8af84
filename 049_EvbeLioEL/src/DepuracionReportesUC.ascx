<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DepuracionReportesUC" %>
<asp:ListBox ID="lstReportes" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Table ID="tbParametros" runat="server" />
<asp:DropDownList ID="ddlFormato" runat="server" />
<asp:CheckBox ID="chkReemplazar" runat="server" />
<asp:CheckBox ID="chkArchivoBase" runat="server" />
<asp:DropDownList ID="ddlModulo" runat="server" />
<asp:Button ID="ButActualizar" runat="server" />
<asp:LinkButton ID="lbnRegresar" runat="server" />
<asp:Image ID="imFlecha" runat="server" />
<asp:DataGrid ID="dtgDatos" runat="server" />
