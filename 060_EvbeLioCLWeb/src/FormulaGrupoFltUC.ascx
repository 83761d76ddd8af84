<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.FormulaGrupoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtFormulaGrupo" runat="server" />
<asp:TextBox ID="txtCodFormulaGrupo" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
