/*
 * Queues two integration requests, one for occasional payroll entries and one for cost centers, as
 * audit-event messages. Each method packs its arguments into a one-element JSON-style array and
 * wraps it in an XML envelope whose message name includes Motor.Certificado.Entidad. It then
 * stores the envelope through a short-lived ProcesoEstadoBD as an "MSGET" record and returns the
 * generated id as a string.
 */
namespace EvbeLio.CL.BD
{
    using System.Data;
    using EVROLIN.HG.BD;

    public class ProcesoBD : BaseBD
    {
        private IDbCommand dcInt;
        private IDbConnection cnDB;
        public ProcesoBD(Motor MotorBD) : base(MotorBD)
        {
            cnDB = Motor.CrearConnection();
            dcInt = Motor.CrearCommand(cnDB);
        }

        public string InsertarNovedadOcasional(string fechaInicio, string fechaFin, string fechaLiquidacion, string sistema)
        {
            // The arguments are concatenated in as text, so each one ends up as a quoted string
            // value under its key.
            string parametros = "[{\"FechaInicio\": \"" + fechaInicio + "\",\"FechaFin\": \"" + fechaFin + "\",\"FechaLiquidacion\": \"" + fechaLiquidacion + "\",\"sistema\": \"" + sistema + "\",}]";
            string eAMensaje = "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n" +
                          "                          <ParamMensajeEventoAuditoria xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Mensaje>HumanoWeb." + Motor.Certificado.Entidad + ".PP.NovedadOcasional.R</Mensaje><Data>" + parametros + "</Data>\r\n" +
                          "                          </ParamMensajeEventoAuditoria>";
            // The using block disposes the ProcesoEstadoBD once Insertar returns or throws.
            using (ProcesoEstadoBD proceso = new ProcesoEstadoBD(Motor))
            {
                // Whatever Insertar returns is converted with ToString, so callers always receive
                // the id as text.
                string idProceso = proceso.Insertar("Mensaje Proceso Transaccional de Integración = I, Novedad Ocasional", "MSGET", eAMensaje).ToString();
                return idProceso;
            }
        }

        public string InsertarCentroCosto(string fechaHasta, string codigoInicial, string codigoCiudad)
        {
            // Same envelope as InsertarNovedadOcasional, but with three keys and the CentroCosto
            // message name.
            string parametros = "[{\"FechaHasta\": \"" + fechaHasta + "\",\"CodigoInicial\": \"" + codigoInicial + "\",\"CodigoCiudad\": \"" + codigoCiudad + "\"}]";
            string eAMensaje = "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n" +
                          "                          <ParamMensajeEventoAuditoria xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Mensaje>HumanoWeb." + Motor.Certificado.Entidad + ".PP.CentroCosto.R</Mensaje><Data>" + parametros + "</Data>\r\n" +
                          "                          </ParamMensajeEventoAuditoria>";
            using (ProcesoEstadoBD proceso = new ProcesoEstadoBD(Motor))
            {
                string idProceso = proceso.Insertar("Mensaje Proceso Transaccional de Integración = I, Centro de Costo", "MSGET", eAMensaje).ToString();
                return idProceso;
            }
        }
    }
}
