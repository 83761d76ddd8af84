/*
 * Process entry point that performs no work: Inicializar keeps only the process code, and Ejecutar
 * immediately marks that process as ended with error at 100 percent, saying the service is
 * unavailable.
 */
using EvbeLio.FM.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso.ClienteHttp;
using System.Collections.Generic;
using EvbeLio.FM.BD;
using EvbeLio.PE.Modelo.PeopleSoft;

namespace EvbeLio.FM.Proceso
{
    public class ConsultarPagoAuxiliosPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc = null;

        private long _codProceso;

        public ConsultarPagoAuxiliosPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
            }
            _procesoEstadoPrc = null;
            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // The parameters are ignored, so calling this without Inicializar reports against
            // process code 0.
            _procesoEstadoPrc.EstadoSet(_codProceso, EstadosProceso.ConError, $"No esta disponible este servicio", 100, false);
        }

    }
}
