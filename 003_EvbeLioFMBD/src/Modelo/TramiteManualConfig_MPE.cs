/*
 * Plain property holder with no logic. Each row links a tipo, tipo de prestación, tipo de trámite
 * and estado to an acción with its ORDEN.
 */
namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Configuración de acciones del trámite manual (tabla TRAMITEMANUALCONFIG_TPE).
    /// </summary>
    public class TramiteManualConfig_MPE
    {
        public decimal CODTRAMITEMANUALTIPO { get; set; }

        public decimal CODTIPOPRESTACION { get; set; }

        public decimal CODTIPOTRAMITE { get; set; }

        public decimal CODTRAMITEMANUALESTADO { get; set; }

        public decimal CODTRAMITEMANUALACCION { get; set; }

        public decimal ORDEN { get; set; }

        /// <summary>
        /// These three codes are nullable, so a row may omit the prestación state, the process step
        /// or its step state.
        /// </summary>
        public decimal? CODPRESTACIONESTADO { get; set; }

        public decimal? CODPROCESOPASO { get; set; }

        public decimal? CODESTADOPASO { get; set; }

        public string USUARIO { get; set; }
    }
}
