/*
 * Maps a subtype key and a tramite key to a document type key, with ESOBLIGATORIO as a string flag
 * rather than a bool.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TdocumentoXTauxilio_MPE_TO
    {
        public decimal CODTDOCUMENTOXTAUXILIO { get; set; }
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string ESOBLIGATORIO { get; set; }

    }
}
