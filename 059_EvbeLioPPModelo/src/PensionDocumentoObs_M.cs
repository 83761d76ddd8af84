using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Observaciones de un documento de pensionado (parcial _Observacion de las pantallas de
    /// documentos, PensionDocumentoPrc.SeleccionarObsLista).
    /// </summary>
    public class PensionDocumentoObs_M
    {
        public decimal CodPensionDocumento { get; set; }
        public List<PensionDocumentoObs_MPP> PensionDocumentoObsLista { get; set; }
    }
}
