/*
 * Holds a decimal code with an optional TIPODOCUMENTO name and OBSERVACIONES text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoDocumento_MFM
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string? TIPODOCUMENTO { get; set; }
        public string? OBSERVACIONES { get; set; }
    }
}
