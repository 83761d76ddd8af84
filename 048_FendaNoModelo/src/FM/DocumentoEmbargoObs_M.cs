/*
 * Groups a list of DocumentoEmbargoObs_MFM under the CodEmbargo and Consecutivo pair. The list
 * starts null until it is assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class DocumentoEmbargoObs_M
    {
        public decimal CodEmbargo { get; set; }
        public decimal Consecutivo { get; set; }
        public List<DocumentoEmbargoObs_MFM> DocumentoEmbargoObsLista { get; set; }
    }
}
