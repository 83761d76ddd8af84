<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.CuentasContableFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodCuenta" runat="server" AutoPostBack="true" OnTextChanged="txtCodCuenta_TextChanged" />
<asp:Button ID="btnCodCuenta" runat="server" />
<asp:TextBox ID="txtCuentaContable" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
