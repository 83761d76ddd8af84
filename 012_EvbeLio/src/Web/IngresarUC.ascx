<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.Web.IngresarUC" %>
<asp:Panel ID="pnlEntidad" runat="server">
    <asp:TextBox ID="txtEntidad" runat="server" AutoPostBack="true" />
</asp:Panel>
<asp:TextBox ID="txtUsuario" runat="server" />
<asp:TextBox ID="txtClave" runat="server" TextMode="Password" />
<asp:Panel ID="pnlCambioClave" runat="server" Visible="false">
    <asp:TextBox ID="txtClaveNueva" runat="server" TextMode="Password" />
    <asp:TextBox ID="txtConfirmarClave" runat="server" TextMode="Password" />
</asp:Panel>
<asp:CheckBox ID="chkAceptarTerminosYCondiciones" runat="server" Visible="false" />
<asp:Literal ID="ltlTerminosYCondiciones" runat="server" Visible="false" />
<asp:Button ID="btnAceptar" runat="server" Text="Ingresar" />
<asp:Label ID="lblMensaje" runat="server" />
<asp:Literal ID="ltlMensaje1" runat="server" Visible="false" />
<% if (sCaptchaEnabled != "N") { %>
<input type="hidden" id="g-Recaptcha-Response" name="g-Recaptcha-Response" />
<script src="https://www.google.com/recaptcha/api.js?render=<%= ReCaptchaLlavePublica %>"></script>
<script>
    grecaptcha.ready(function () {
        grecaptcha.execute('<%= ReCaptchaLlavePublica %>', { action: 'login' }).then(function (token) {
            document.getElementById('g-Recaptcha-Response').value = token;
        });
    });
</script>
<% } %>
