/*
 * Stores one file of a conciliation document type: stored name, original name, path and an
 * ESVALIDO flag kept as a string.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionDocumento_MPE
    {
        public decimal CODCONCILIACION { get; set; }
        public decimal CODTIPODOCCONCILIACION { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }
}
