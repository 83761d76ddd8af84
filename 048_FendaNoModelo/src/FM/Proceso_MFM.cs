using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Modelo de la clase Proceso_MFM
    /// </summary>
    public class Proceso_MFM
    {
        /// <summary>
        /// CODPROCESO
        /// </summary>
        public decimal CODPROCESO { get; set; }
        /// <summary>
        /// PROCESO
        /// </summary>
        public string PROCESO { get; set; }
        /// <summary>
        /// FECHAPROXIMAEJECUCION
        /// </summary>
        public DateTime? FECHAPROXIMAEJECUCION { get; set; }
        /// <summary>
        /// ACTIVO
        /// </summary>
        public string ACTIVO { get; set; }
        /// <summary>
        /// MINUTOSPROXIMAEJECUCION
        /// </summary>
        public decimal MINUTOSPROXIMAEJECUCION { get; set; }
        /// <summary>
        /// FECHAULTIMAEJECUCION
        /// </summary>
        public DateTime? FECHAULTIMAEJECUCION { get; set; }
    }
}
