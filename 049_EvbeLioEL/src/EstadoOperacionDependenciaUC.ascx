<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.EstadoOperacionDependenciaUC" %>
<asp:Panel ID="pnlInfo" runat="server"></asp:Panel>
<asp:Label ID="lblUsuario" runat="server" />
<asp:Label ID="lblCargo" runat="server" />
<asp:Label ID="lblCodBoletinActivo" runat="server" />
<asp:DropDownList ID="ddlCodDependencia" runat="server" />
<asp:Label ID="lblTotalReportado" runat="server" />
<asp:RadioButtonList ID="rblEstado" runat="server" OnSelectedIndexChanged="rblEstado_SelectedIndexChanged" AutoPostBack="true" />
<asp:TextBox ID="txtPorcentajeCeseActividades" runat="server" />
<asp:Label ID="lblPorcentaje" runat="server" />
<asp:DataGrid ID="dgBoletin" runat="server" OnItemDataBound="dgBoletin_ItemDataBound" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:TextBox ID="txtTextoReferencia" runat="server" />
<asp:DataGrid ID="dgBoletinDet" runat="server" AllowPaging="true" OnPageIndexChanged="dgBoletinDet_PageIndexChanged" />
<asp:Label ID="lblMensajes" runat="server" />
