<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.CuentaPresupuestalFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:Button ID="btnCodCuenta" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestalPadre" runat="server" />
<asp:Button ID="btnCodCuentaPadre" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestalPadre" runat="server" />
<asp:DropDownList ID="ddlActivo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
