/*
 * Plain data holder with three auto-properties; unset decimals read as 0.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionResultadoEntidad_MPE_TO
    {
        public decimal CODTIPOPENSION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
    }
}
