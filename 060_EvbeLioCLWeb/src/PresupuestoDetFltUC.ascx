<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.PresupuestoDetFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:DropDownList ID="ddlCodUnidadPresupuestal" runat="server" />
<asp:TextBox ID="txtCodCuentaPresupuestal" runat="server" />
<asp:TextBox ID="txtCuentaPresupuestal" runat="server" />
<asp:DropDownList ID="ddlCodFuentePresupuestal" runat="server" />
<asp:Button ID="btnCodCuentaPresupuestal" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:Button ID="btnCodPresupuesto" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
