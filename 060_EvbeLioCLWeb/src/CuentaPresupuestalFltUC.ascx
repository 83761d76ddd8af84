<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.CuentaPresupuestalFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" AutoPostBack="true" OnTextChanged="txtCodCuentaPresupuestal_TextChanged" />
<asp:Button ID="btnCodCuenta" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestalPadre" runat="server" AutoPostBack="true" OnTextChanged="txtCodCuentaPresupuestalPadre_TextChanged" />
<asp:Button ID="btnCodCuentaPadre" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestalPadre" runat="server" />
<asp:DropDownList ID="ddlActivo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
