/*
 * Holds one result row per process, position, grade and concept, with headcounts and amounts, as
 * plain properties.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionLiquidacion_MCL
    {
        public string CODPROYECCIONPROCESO { get; set; }
        public string PROCESOTIPO { get; set; }
        public decimal PERIODOSPROYECTADOS { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CODCARGO { get; set; }
        public string GRADO { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal VALOR { get; set; }
        public decimal VALORPROYECTADO { get; set; }
        public decimal PLANTAACTUAL { get; set; }
        public decimal VALORPLANTAACTUAL { get; set; }
        public decimal PLANTAAMPLIADA { get; set; }
        public decimal VALORXPERIODOSPROYECTADOS { get; set; }
        /// <summary>
        /// Nullable here, while ProyeccionNominaProceso holds PORCENTAJE as a required,
        /// range-checked decimal. Copying from this class to that one needs a rule for null.
        /// </summary>
        public decimal? CODPROYECCIONTIPO { get; set; }
        public decimal? PORCENTAJE { get; set; }
    }
}
