// Stand-in for the generated SOAP clients of the outside payment gateway (see PasarelaPagoZP.csproj).
using System.Net;

namespace ELProceso.PasarelaPagoZP
{
    public class ZPagosSoapClient
    {
        private readonly string endpoint;

        public ZPagosSoapClient(string endpointConfigurationName) { endpoint = endpointConfigurationName; }

        // No gateway here: the call fails as a call to an unreachable server does.
        public string inicio_pagoV2(int idTienda, string clave, double totalConIva, double valorIva, string idPago, string descripcionPago,
            string email, string idCliente, string tipoId, string nombreCliente, string apellidoCliente, string telefonoCliente,
            string infoOpcional1, string infoOpcional2, string infoOpcional3, string codigoServicioPrincipal, object listaCodigosServicio,
            object listaNitCodigosServicio, object listaValoresConIva, object listaValoresIva, int totalCodigosServicio)
        {
            throw new WebException("Pasarela de pago no disponible (inicio_pagoV2): " + endpoint, WebExceptionStatus.ConnectFailure);
        }
    }
}

namespace ELProceso.ConsultaPasarelaPagoZP
{
    public class VerificarPagosSoapClient
    {
        private readonly string endpoint;

        public VerificarPagosSoapClient(string endpointConfigurationName) { endpoint = endpointConfigurationName; }

        // No gateway here: the call fails as a call to an unreachable server does.
        public int verificar_pago_v4(int idTienda, string usuario, string clave, string idPago, int formaPago, ref int resultado,
            ref string resultadoDetalle, ref string respuesta, ref int estadoVerificacion)
        {
            throw new WebException("Pasarela de pago no disponible (verificar_pago_v4): " + endpoint, WebExceptionStatus.ConnectFailure);
        }
    }
}
