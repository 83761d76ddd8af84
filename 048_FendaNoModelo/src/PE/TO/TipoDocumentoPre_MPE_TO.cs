/*
 * Document type key with its name and nullable OBSERVACIONES.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class TipoDocumentoPre_MPE_TO
    {
        public decimal CODTIPODOCUMENTOPRE { get; set; }
        public string TIPODOCUMENTOPRE { get; set; }
        public string? OBSERVACIONES { get; set; }
    }
}
