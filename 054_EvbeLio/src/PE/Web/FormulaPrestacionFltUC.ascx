<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.FormulaPrestacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodFactor" runat="server" AutoPostBack="true" OnTextChanged="txtCodFactor_TextChanged" />
<asp:Button ID="btnFactor" runat="server" />
<asp:TextBox ID="txtFactor" runat="server" />
<asp:DropDownList ID="ddlPrestacionPrincipal" runat="server" />
<asp:DropDownList ID="ddlTipoFuncionario" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
