/*
 * Lookup-style pair of a decimal CODTIPOFALLO and optional TIPOFALLO text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoFallo_MFM
    {
        public decimal CODTIPOFALLO { get; set; }
        public string? TIPOFALLO { get; set; }
    }
}
