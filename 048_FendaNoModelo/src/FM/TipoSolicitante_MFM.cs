/*
 * Lookup-style pair of a decimal CODTIPOSOLICITANTE and optional TIPOSOLICITANTE text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoSolicitante_MFM
    {
        public decimal CODTIPOSOLICITANTE { get; set; }
        public string? TIPOSOLICITANTE { get; set; }
    }
}
