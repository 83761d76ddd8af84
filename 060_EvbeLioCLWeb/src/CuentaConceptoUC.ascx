<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.CL.Web.CuentaConceptoUC" %>
<asp:HiddenField ID="hdCodConcepto" runat="server" />
<asp:HiddenField ID="hdCodCuenta" runat="server" />
<asp:HiddenField ID="hdCuentaTipo" runat="server" />
<asp:HiddenField ID="hdSecuencia" runat="server" />
<asp:HiddenField ID="hdCodTercero" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" AutoPostBack="true" OnTextChanged="txtCodConcepto_TextChanged" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:TextBox ID="txtCodCuentaContable" runat="server" AutoPostBack="true" OnTextChanged="txtCodCuentaContable_TextChanged" />
<asp:Button ID="btnCodCuentaContable" runat="server" />
<asp:TextBox ID="txtCuentaContable" runat="server" />
<asp:DropDownList ID="ddlTipoCuenta" runat="server" />
<asp:DropDownList ID="ddlEsquema" runat="server" />
<asp:DropDownList ID="ddlArea" runat="server" />
<asp:DropDownList ID="ddlEsPublica" runat="server" />
<asp:DropDownList ID="ddlTipoConcepto" runat="server" />
<asp:TextBox ID="txtCodCentroCosto" runat="server" AutoPostBack="true" OnTextChanged="txtCodCentroCosto_TextChanged" />
<asp:Button ID="btnCodCentroCosto" runat="server" />
<asp:TextBox ID="txtCentroCosto" runat="server" />
<asp:DropDownList ID="ddlClasificacionCuenta" runat="server" />
<asp:TextBox ID="txtCodTercero" runat="server" AutoPostBack="true" OnTextChanged="txtCodTercero_TextChanged" />
<asp:Button ID="btnCodTercero" runat="server" />
<asp:TextBox ID="txtTercero" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Label ID="lblMensajes" runat="server" />
