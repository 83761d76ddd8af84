<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.InformacionBancariaFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtCodBanco" runat="server" />
<asp:Button ID="btnCodBanco" runat="server" />
<asp:TextBox ID="txtBanco" runat="server" />
<asp:TextBox ID="txtCodCiudad" runat="server" />
<asp:Button ID="btnCodCiudad" runat="server" />
<asp:TextBox ID="txtCiudad" runat="server" />
<asp:DropDownList ID="ddlCodCuentaTipo" runat="server" />
<asp:CheckBox ID="chkCuentaNomina" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnAgregarTutor" runat="server" OnClick="btnAgregarTutor_Click" />
<asp:Panel ID="pnlTutores" runat="server" />
<asp:Panel ID="pnlBtnTutor" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC2" runat="server" />
