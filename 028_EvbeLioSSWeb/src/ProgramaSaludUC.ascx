<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.SS.Web.ProgramaSaludUC" %>
<asp:TextBox ID="txtCodProgramaSalud" runat="server" />
<asp:DropDownList ID="ddlModalidad" runat="server" />
<asp:DropDownList ID="ddlEstado" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtProgramaSalud" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:HiddenField ID="hdCodProgramaSalud" runat="server" />
