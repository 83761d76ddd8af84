<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IncrementosConceptoUC" %>
<asp:DropDownList ID="ddlCodEsquemaGrupo" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtFecha" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
