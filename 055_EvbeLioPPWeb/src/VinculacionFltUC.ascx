<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.VinculacionFltUC" %>
<%@ Register TagPrefix="hg" TagName="FiltroEstandarUC" Src="~/HG/FiltroEstandarUC.ascx" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:TextBox ID="txtEmpleado" runat="server" />
<asp:TextBox ID="txtFechaIngresoNomina" runat="server" />
<asp:TextBox ID="txtFechaIngresoEmpresa" runat="server" />
<asp:DropDownList ID="ddlCodVinculacionCategoria" runat="server" />
<asp:DropDownList ID="ddlCodVinculacionEstado" runat="server" />
<asp:DropDownList ID="ddlCodCalendario" runat="server" />
<asp:DropDownList ID="ddlCodMetodoVacaciones" runat="server" />
<asp:DropDownList ID="ddlEstadoRetiro" runat="server">
    <asp:ListItem Value=""></asp:ListItem>
    <asp:ListItem Value="C">C</asp:ListItem>
    <asp:ListItem Value="N">N</asp:ListItem>
</asp:DropDownList>
<asp:CheckBox ID="chkHistorico" runat="server" />
<asp:Button ID="btnBuscar" runat="server" />
<asp:LinkButton ID="lkbNuevo" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
<hg:FiltroEstandarUC ID="FiltroEstandarUC1" runat="server" />
