<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.IncrementoRetroActivoUC" %>
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlNumVinculacion" runat="server" />
<asp:TextBox ID="txtFechaInicial" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtCodCargoEmpresa" runat="server" AutoPostBack="true" />
<asp:Button ID="btnCodCargoEmpresa" runat="server" />
<asp:TextBox ID="txtCargoEmpresa" runat="server" />
<asp:DropDownList ID="ddlGrado" runat="server" AutoPostBack="true" />
<asp:TextBox ID="txtBasico" runat="server" />
<asp:DropDownList ID="ddlCodVinculacionNovedad" runat="server" />
<asp:Label ID="lblActoAdministrativo" runat="server" />
<asp:DropDownList ID="ddlCodActoAdministrativo" runat="server" />
<asp:Label ID="lblNumeroActoAdministrativo" runat="server" />
<asp:TextBox ID="txtNumeroActoAdministrativo" runat="server" />
<asp:Label ID="lblFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtFechaActoAdministrativo" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
