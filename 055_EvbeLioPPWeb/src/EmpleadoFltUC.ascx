<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.EmpleadoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlCodTipoDocumento" runat="server" />
<asp:TextBox ID="txtNumDocumento" runat="server" />
<asp:TextBox ID="txtNombre1" runat="server" />
<asp:TextBox ID="txtApellido1" runat="server" />
<asp:DropDownList ID="ddlSexo" runat="server">
    <asp:ListItem Value=""></asp:ListItem>
    <asp:ListItem Value="M">M</asp:ListItem>
    <asp:ListItem Value="F">F</asp:ListItem>
</asp:DropDownList>
<asp:DropDownList ID="ddlCodEstadoCivil" runat="server" />
<asp:DropDownList ID="ddlCodEstadoEmpleado" runat="server" />
<asp:TextBox ID="txtCodProfesion" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodProfesion" runat="server" />
<asp:TextBox ID="txtProfesion" runat="server" />
<asp:TextBox ID="txtCodCiudadResidencia" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodCiudadResidencia" runat="server" />
<asp:TextBox ID="txtCiudadResidencia" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
