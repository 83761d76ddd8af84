/*
 * Pairs a CODPRESTACION with a CODSANCIONMORARESPUESTA; both read as 0 when unset.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PreOTSancionMora_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODSANCIONMORARESPUESTA { get; set; }
    }
}
