<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ReactivacionNovFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtNumVinculacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<asp:CheckBox ID="chkFechaFinal" runat="server" />
<asp:TextBox ID="txtFechaFinal" runat="server" />
<asp:Label ID="lblFechaFinal" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Label ID="lblObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:DataGrid ID="dgNovPeriodicaFlt" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
