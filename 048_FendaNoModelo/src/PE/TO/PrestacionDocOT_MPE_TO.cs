/*
 * Same five-column shape as PrestacionDocAuxilio_MPE_TO; ESVALIDO may be null.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocOT_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string? ESVALIDO { get; set; }
    }
}
