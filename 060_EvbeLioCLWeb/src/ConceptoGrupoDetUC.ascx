<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.CL.Web.ConceptoGrupoDetUC" %>
<asp:Label ID="lblMensajes" runat="server" />
<asp:TextBox ID="txtConcepto" runat="server" />
<asp:Button ID="btnCodConcepto" runat="server" />
<asp:TextBox ID="txtCodConcepto" runat="server" />
<asp:CheckBoxList ID="chklstConceptoGrupo" runat="server" />
<asp:Button ID="btnAceptar" runat="server" />
