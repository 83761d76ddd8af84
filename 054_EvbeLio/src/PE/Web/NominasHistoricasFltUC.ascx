<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.NominasHistoricasFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" AutoPostBack="true" OnTextChanged="txtCodConcepto_TextChanged" />
<asp:Button ID="btnConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtAnio" runat="server" />
<asp:DropDownList ID="ddlMes" runat="server" />
<div id="lblCantidadNominasAtras" runat="server"></div>
<asp:DropDownList ID="ddlCantidaNominasAtras" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:Button ID="btnVolver" runat="server" OnClick="lkbVolver_Click" />
<asp:Label ID="lblMensajes" runat="server" />
