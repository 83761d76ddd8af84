<%@ Page Language="C#" AutoEventWireup="false" Inherits="EvbeLio.EL.ComprobantePago" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ComprobantePago</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblEmpresa" runat="server" />
        <asp:Label ID="lblCentroCosto" runat="server" />
        <asp:Label ID="lblhCentroCosto" runat="server" />
        <asp:Label ID="lblCargo" runat="server" />
        <asp:Label ID="lblMarcaAgua" runat="server" />
        <asp:Label ID="lblhCargo" runat="server" />
        <asp:Label ID="lblPeriodoPago" runat="server" />
        <asp:Label ID="lblEsquema" runat="server" />
        <asp:Label ID="lblhEsquema" runat="server" />
        <asp:Label ID="lblhBasico" runat="server" />
        <asp:Label ID="lblBasico" runat="server" />
        <asp:Label ID="lblFecha" runat="server" />
        <asp:DataGrid ID="dtgLiquidacion" runat="server" />
        <asp:Label ID="lblNitEmpresa" runat="server" />
        <asp:Label ID="lblEmpleado" runat="server" />
        <asp:Label ID="lblDocumento" runat="server" />
        <asp:Label ID="lblNeto" runat="server" />
        <asp:Label ID="lblMensaje" runat="server" />
        <asp:Label ID="lblFechaGeneracion" runat="server" />
        <asp:Image ID="ImgLogoEmpresa" runat="server" />
        <asp:Panel ID="pnlCentroCosto" runat="server"></asp:Panel>
        <asp:Panel ID="pnlDependencia" runat="server"></asp:Panel>
        <asp:Panel ID="pnlBanco" runat="server"></asp:Panel>
        <asp:Panel ID="pnlEncargo" runat="server"></asp:Panel>
        <asp:Panel ID="pnlCuentaBancaria" runat="server"></asp:Panel>
        <asp:Panel ID="pnlBasicoEncargo" runat="server"></asp:Panel>
        <asp:Panel ID="pnlContinuidad" runat="server"></asp:Panel>
        <asp:Panel ID="pnlUbicacionEncargo" runat="server"></asp:Panel>
        <asp:Panel ID="pnlFechaContinuidad" runat="server"></asp:Panel>
        <asp:Panel ID="pnlGradoEncargo" runat="server"></asp:Panel>
        <asp:Panel ID="pnlFondos" runat="server"></asp:Panel>
        <asp:Panel ID="pnlNovedades" runat="server"></asp:Panel>
        <asp:Panel ID="pnlPuntos" runat="server"></asp:Panel>
        <asp:Panel ID="pnlMensaje" runat="server"></asp:Panel>
        <asp:Panel ID="pnlCupoDisponible" runat="server"></asp:Panel>
        <asp:Label ID="lblCupoDisponible" runat="server" />
        <asp:Label ID="lblCupoDisponible1" runat="server" />
        <asp:Panel ID="pnlVinculacion" runat="server"></asp:Panel>
        <asp:Panel ID="pnlCentroCostoEncargo" runat="server"></asp:Panel>
        <asp:Label ID="lblCuentaBancaria" runat="server" />
        <asp:Label ID="lblBanco" runat="server" />
        <asp:Label ID="lblGrado" runat="server" />
        <asp:Label ID="lblhGrado" runat="server" />
        <asp:Label ID="lblCuenta" runat="server" />
        <asp:Label ID="lblBanco1" runat="server" />
        <asp:Label ID="lblNivContratacion2" runat="server" />
        <asp:Label ID="lblNivContratacion" runat="server" />
        <asp:Label ID="lblEncargo" runat="server" />
        <asp:Label ID="lblEncargo1" runat="server" />
        <asp:Label ID="lblGradoEncargo" runat="server" />
        <asp:Label ID="lblGradoEncargo1" runat="server" />
        <asp:Label ID="lblBasicoEncargo" runat="server" />
        <asp:Label ID="lblBasicoEncargo1" runat="server" />
        <asp:Label ID="lblCentroCosto1" runat="server" />
        <asp:Label ID="lblDependencia" runat="server" />
        <asp:Label ID="lblFondos" runat="server" />
        <asp:Label ID="lblNovedades" runat="server" />
        <asp:Label ID="lblDependencia1" runat="server" />
        <asp:Label ID="lblFondo" runat="server" />
        <asp:Label ID="lblNovedad" runat="server" />
        <asp:Label ID="lblUbicacionEncargo" runat="server" />
        <asp:Label ID="lblUbicacionEncargo1" runat="server" />
        <asp:Label ID="lblContinuidad1" runat="server" />
        <asp:Label ID="lblContinuidad" runat="server" />
        <asp:Label ID="lblFechaContinuidad1" runat="server" />
        <asp:Label ID="lblFechaContinuidad" runat="server" />
        <asp:Label ID="lblPunto" runat="server" />
        <asp:Label ID="lblPuntos" runat="server" />
        <asp:Label ID="lblVinculacion1" runat="server" />
        <asp:Label ID="lblVinculacion" runat="server" />
        <asp:Label ID="lblCentroCostoEncargo1" runat="server" />
        <asp:Label ID="lblCentroCostoEncargo" runat="server" />
    </form>
</body>
</html>
