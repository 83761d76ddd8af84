/*
 * Combines a document type and number, one Embargo_MFM, and sequences of NovPeriodica_MFM and
 * Factor_MFM.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmbargoNovedad_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string TipoDocumento { get; set; }
        public Embargo_MFM Embargo { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so any sequence can be assigned, including a deferred query
        /// that runs again on each enumeration.
        /// </summary>
        public IEnumerable<NovPeriodica_MFM> NovPeriodicaLista { get; set; }
        public IEnumerable<Factor_MFM> FactorLista { get; set; }

    }
}
