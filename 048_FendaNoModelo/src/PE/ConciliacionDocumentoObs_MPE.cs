/*
 * Stores one observation on a document type within a conciliation, with its own key, a
 * non-nullable date and the user.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionDocumentoObs_MPE
    {
        public decimal CODCONCILIACIONDOCUMENTOOBS { get; set; }
        public decimal CODCONCILIACION { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }

    }
}
