<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ConceptoFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:DropDownList ID="ddlTipoConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtNuevoCodConcepto" runat="server" />
<asp:TextBox ID="txtNuevoConcepto" runat="server" />
<asp:HiddenField ID="hdnCodConceptoOriginal" runat="server" />
<asp:HiddenField ID="hdnTriggerPostback" runat="server" />
