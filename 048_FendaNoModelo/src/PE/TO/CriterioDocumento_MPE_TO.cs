/*
 * Pairs the CODCRITERIODOCUMENTO key with its text, with no checks on either.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class CriterioDocumento_MPE_TO
    {
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CRITERIODOCUMENTO { get; set; }
    }
}
