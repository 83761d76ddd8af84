/*
 * Holds one result row with process, position, grade, concept, headcount and value columns. It has
 * every member of ProyeccionLiquidacion_MCL except VALOR, and adds CONCEPTO, CARGOEMPRESA and
 * VALORINDIVIDUAL.
 */
namespace EvbeLio.CL.Modelo
{
    public class ProyeccionConsultaE
    {
        public string CODPROYECCIONPROCESO { get; set; }
        /// <summary>
        /// CODPROYECCIONTIPO and PORCENTAJE are the only nullable members; the other decimals read
        /// 0 when unset.
        /// </summary>
        public decimal? CODPROYECCIONTIPO { get; set; }
        public string CODCARGO { get; set; }
        public string PROCESOTIPO { get; set; }
        public decimal PERIODOSPROYECTADOS { get; set; }
        public string CONCEPTO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public string CARGOEMPRESA { get; set; }
        public string GRADO { get; set; }
        public decimal VALORINDIVIDUAL { get; set; }
        public decimal VALORPROYECTADO { get; set; }
        public decimal PLANTAACTUAL { get; set; }
        public decimal VALORPLANTAACTUAL { get; set; }
        public decimal PLANTAAMPLIADA { get; set; }
        public decimal VALORXPERIODOSPROYECTADOS { get; set; }
        public decimal? PORCENTAJE { get; set; }
    }
}
