/*
 * Links a document-per-pension key to a criterion key and a FASE; unset values read zero.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class CriterioDocPension_MPE_TO
    {
        public decimal CODTDOCUMENTOXTPENSION { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }
    }
}
