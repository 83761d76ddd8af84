<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.LiquidacionPrestacionUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:DataGrid ID="dgFactores" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Button ID="btnVolvet" runat="server" OnClick="btnVolvet_Click" />
<asp:Label ID="lblMensajes" runat="server" />
