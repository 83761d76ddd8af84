/*
 * Has the same fields as PrestacionDocAuxilio_MPE and PrestacionDocPension_MPE: a benefit document
 * keyed by CODPRESTACION and CODTIPODOCUMENTOPRE, with names, path and validity text.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionDocOT_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string ESVALIDO { get; set; }
    }

}
