<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.PP.Web.NovContratoUC" %>
<asp:HiddenField ID="hdNumVinculacion" runat="server" />
<asp:HiddenField ID="hdCodConcepto" runat="server" />
<asp:HiddenField ID="hdClase" runat="server" />
<asp:HiddenField ID="hdSecuencia" runat="server" />
<asp:HiddenField ID="hdEstado" runat="server" />
<asp:TextBox ID="txtCodEmpleado" runat="server" AutoPostBack="true" OnTextChanged="txtCodEmpleado_TextChanged" />
<asp:Button ID="btnCodEmpleado" runat="server" />
<asp:DropDownList ID="ddlVinculacion" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlVinculacion_SelectedIndexChanged" />
<asp:CheckBoxList ID="chkRequisitosPago" runat="server" />
<asp:Label ID="Label1" runat="server" />
<asp:TextBox ID="txtValorTotal" runat="server" />
<asp:Label ID="Label2" runat="server" />
<asp:TextBox ID="txtValorAcumulado" runat="server" />
<asp:Label ID="Label3" runat="server" />
<asp:TextBox ID="txtValorDisponible" runat="server" />
<asp:TextBox ID="txtFechaOcurrencia" runat="server" />
<asp:TextBox ID="txtFechaLiquidacion" runat="server" />
<asp:TextBox ID="txtValor" runat="server" />
<asp:TextBox ID="txtObs" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
