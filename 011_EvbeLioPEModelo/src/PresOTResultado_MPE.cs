/*
 * Configures one result for a benefit type and procedure type pair: an optional report code and
 * string flags for resolution, clarification, revocation, recurso, acceptance and denial. Other
 * flags mark whether it ends the process or the benefit and whether it applies to SED or FOMAG.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTResultado_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// CODREPORTE is nullable, so a result may have no report attached.
        /// </summary>
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        public string ESRESOLUCION { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string FINALIZAPROCESO { get; set; }
        public string ESRECURSO { get; set; }
        public string CAMPONUMEROAA { get; set; }
        public string CAMPOFECHAAA { get; set; }
        public string APLICAASED { get; set; }
        public string APLICAAFOMAG { get; set; }
        public string ESACEPTACION { get; set; }
        public string ESNEGACION { get; set; }
        public string FINALIZAPRESTACION { get; set; }
    }
}
