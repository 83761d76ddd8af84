/*
 * Same shape as PrestacionDocOT_MPE_TO; only ESVALIDO is declared nullable.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocPension_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string? ESVALIDO { get; set; }
    }
}
