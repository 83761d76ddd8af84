<%@ Control Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.DatoDigitalVisualizarUC" %>
<script type="text/javascript">
    function onButtonClick(clientId, uniqueId) { return true; }
</script>
<asp:Image ID="ImgLogoEntidad" runat="server" />
<div>
    <asp:Label ID="lblUsuario" runat="server" />
    <asp:TextBox ID="txtUsuario" runat="server" />
    <asp:TextBox ID="txtClave" runat="server" TextMode="Password" />
    <asp:Button ID="btnAceptar" runat="server" Text="Ingresar" />
</div>
<div>
    <asp:Label ID="lblEtiquetaAsociarTitulo" runat="server" />
    <asp:Label ID="lblEtiquetaAsociar" runat="server" />
    <input type="hidden" id="txtMotivoAccesoUE" runat="server" />
    <input type="hidden" id="txtTipoIdentificacionUE" runat="server" />
    <input type="text" id="txtIdentificacionUE" runat="server" />
    <input type="text" id="txtCodEmpleadoUE" runat="server" />
    <input type="password" id="txtClaveUE" runat="server" />
    <div id="containerCheckboxAFP" runat="server"></div>
    <asp:Button ID="btnIngresarUE" runat="server" Text="Ingresar" />
</div>
<asp:Label ID="lblMensaje" runat="server" />
