/*
 * Loads document lists: CodPrestacion is always set, the three nullable type codes may be omitted,
 * and the response Lista starts as null.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class CargarDocumentosOTRequest
    {
        public decimal CodPrestacion {get;set;}
        public decimal? CodTipoPrestacionPadre {get;set;}
        public decimal? CodTipoPrestacion { get;set;}
        public decimal? CodTipoTramite {get;set;}
    }
    public class CargarDocumentosOTResponse
    {
        public List<PrestacionDocumentoOT> Lista { get;set;}
    }


}
