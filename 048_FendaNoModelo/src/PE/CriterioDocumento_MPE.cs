/*
 * Pairs a document criterion code with its text, which CODCRITERIODOCUMENTO elsewhere refers to.
 */
namespace FendaNo.Modelo.PE
{
    public class CriterioDocumento_MPE
    {
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public string CRITERIODOCUMENTO { get; set; }
    }
}
