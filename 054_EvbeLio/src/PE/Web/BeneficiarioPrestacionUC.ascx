<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvbeLio.PE.Web.BeneficiarioPrestacionUC" %>
<%@ Register TagPrefix="pe" TagName="EncabezadoPrestacionUC" Src="~/PE/EncabezadoPrestacionUC.ascx" %>
<pe:EncabezadoPrestacionUC ID="ucEncabezado" runat="server" />
<asp:Panel ID="pnlRegistros" runat="server"></asp:Panel>
<asp:HiddenField ID="txtfamiliarConsecutivo" runat="server" />
<asp:HiddenField ID="txtBenefisario" runat="server" />
<asp:DataGrid ID="dgBeneficiarios" runat="server" AllowPaging="true" OnPageIndexChanged="dgBeneficiarios_PageIndexChanged" />
<asp:Button ID="btnvolver" runat="server" OnClick="btnvolver_Click" />
<asp:Button ID="btnNuevo" runat="server" OnClick="btnNuevo_Click" />
<asp:Panel ID="pnlEditar" runat="server"></asp:Panel>
<asp:TextBox ID="txtCodBeneficiario" runat="server" AutoPostBack="true" OnTextChanged="txtCodBeneficiario_TextChanged" />
<asp:Button ID="btnBeneficiario" runat="server" />
<asp:TextBox ID="txtBeneficiario" runat="server" />
<asp:LinkButton ID="lkbNuevoFamiliar" runat="server" OnClick="lkbNuevoFamiliar_Click" />
<asp:TextBox ID="txtPorcentaje" runat="server" />
<asp:Button ID="btnAceptar" runat="server" OnClick="btnAceptar_Click" />
<asp:Button ID="btnCancelar" runat="server" OnClick="btnCancelar_Click" />
<asp:TextBox ID="txtCodEmpleado" runat="server" />
<asp:TextBox ID="txtModo" runat="server" />
<asp:TextBox ID="txtCodBeneficiarioPrestacion" runat="server" />
<asp:Label ID="lblMensajes" runat="server" />
