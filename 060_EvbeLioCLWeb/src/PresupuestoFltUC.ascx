<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.PresupuestoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtPresupuesto" runat="server" />
<asp:TextBox ID="txtCodPresupuesto" runat="server" />
<asp:DropDownList ID="ddlCodPresupuestoEstado" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
