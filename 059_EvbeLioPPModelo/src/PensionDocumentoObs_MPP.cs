/*
 * One observation on a pension document: the note text, who wrote it and when, keyed by its own
 * code and the document's code.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionDocumentoObs_MPP
    {
        public decimal CODPENSIONDOCUMENTOOBS { get; set; }
        public decimal CODPENSIONDOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
