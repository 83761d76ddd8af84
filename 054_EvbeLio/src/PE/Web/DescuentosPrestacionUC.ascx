<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.DescuentosPrestacionUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:DropDownList ID="ddlTipoDescuento" runat="server" />
<asp:DropDownList ID="ddlTipoValor" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:DropDownList ID="ddlActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:DataGrid ID="dgDescuentos" runat="server" AllowPaging="true" OnPageIndexChanged="dgDescuentos_PageIndexChanged" />
<asp:LinkButton ID="lkbVolver" runat="server" OnClick="lkbVolver_Click" />
