/*
 * Same columns as PrestacionDocumentoFallo_MPE_TO; ESVALIDO may be null.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionDocumento_MPE_TO
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public string? ESVALIDO { get; set; }
    }
}
