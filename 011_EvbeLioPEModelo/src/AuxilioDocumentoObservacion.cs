/*
 * Holds an observation left on a benefit document, with its date and user; the keys are kept in a
 * base class.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class AuxilioDocumentoBase
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodTipoDocumento { get; set; }
    }

    /// <summary>
    /// Inherits CodPrestacion and CodTipoDocumento, so it is keyed the same way as the base.
    /// </summary>
    public class AuxilioDocumentoObservacion: AuxilioDocumentoBase
    {
        public string Observaciones { get; set; }
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
    }
    
}
