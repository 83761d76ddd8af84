/*
 * Own key, a CODTIPODOCUMENTO code, a CODTIPOORIGENESC code and an ESOBLIGATORIO flag stored as a
 * string.
 */
namespace FendaNo.Modelo.PE
{
    public class TDocumentoXEscalamiento_MTH
    {
        public decimal CODTDOCUMENTOXESC { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal CODTIPOORIGENESC { get; set; }
        public string ESOBLIGATORIO { get; set; }
    }
}
