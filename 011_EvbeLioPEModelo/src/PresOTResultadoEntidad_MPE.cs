/*
 * Links a benefit type and procedure type pair to a result code, with a string flag for automatic
 * numbering.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTResultadoEntidad_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
    }
}
