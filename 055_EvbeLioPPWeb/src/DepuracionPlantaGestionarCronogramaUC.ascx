<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.DepuracionPlantaGestionarCronogramaUC" %>
<asp:TextBox ID="txtCodProcesoDeDepuracion" runat="server" />
<asp:TextBox ID="txtDescripcionDelProcesoDeDepuracion" runat="server" />
<asp:TextBox ID="txtFechaCorte" runat="server" />
<asp:TextBox ID="txtFechaInicio" runat="server" />
<asp:TextBox ID="txtFechaReporte" runat="server" />
<asp:TextBox ID="txtFechaRevision" runat="server" />
<asp:TextBox ID="txtFechaCierre" runat="server" />
<asp:RadioButtonList ID="RadioButtonList1" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:Button ID="btnGuardar" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
