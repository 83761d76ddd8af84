/*
 * Describes one stored document of a benefit by document type, stored name, original name, path
 * and an ESVALIDO text flag.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionDocAuxilio_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }
}
