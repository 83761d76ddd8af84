<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.HistoricoPrestacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodEntidad" runat="server" AutoPostBack="true" OnTextChanged="txtCodEntidad_TextChanged" />
<asp:Button ID="btnEntidad" runat="server" />
<asp:TextBox ID="txtEntidad" runat="server" />
<asp:Button ID="btnBuscar" runat="server" OnClick="btnBuscar_Click" />
<asp:LinkButton ID="lkbNuevo" runat="server" OnClick="lkbNuevo_Click" />
<asp:Label ID="lblMensajes" runat="server" />
