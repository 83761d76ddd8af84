/*
 * Plain data holder with three auto-properties and no logic; unset decimals read as 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioResultadoEntidad_MPE_TO
    {
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
    }
}
