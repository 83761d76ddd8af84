<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FormulaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodReglaValidacion" runat="server" />
<asp:TextBox ID="txtReglaValidacion" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:DropDownList ID="ddlTipoRetact" runat="server" />
<asp:DropDownList ID="ddlCodFormulaGrupo" runat="server" />
<asp:DropDownList ID="ddlTipoConcepto" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
