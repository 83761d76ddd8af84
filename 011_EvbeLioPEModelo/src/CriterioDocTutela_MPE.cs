/*
 * Three decimal values with no logic, each reading as zero when unset.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class CriterioDocTutela_MPE
    {
        public decimal CODTDOCUMENTOXTUTELA { get; set; }
        public decimal CODCRITERIODOCUMENTO { get; set; }
        public decimal FASE { get; set; }

    }
}
