using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Reportes masivos automaticos (ReporteMasivo_TH, ReporteMasivoEjecucion_TH), que el EP lanza cada
    /// resportesMasivos vueltas. El modulo no esta en el codigo entregado: solo esta el miembro que llama el EP,
    /// y avisa con una excepcion que el EP registra en su log.
    /// </summary>
    public class ReporteMasivoPrc : BasePrc
    {
        public ReporteMasivoPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public void EjecutarAutomaticos()
        {
            throw new ApplicationException("La ejecucion automatica de reportes masivos no esta disponible");
        }
    }
}
