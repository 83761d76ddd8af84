/*
 * Lookup-style pair of a decimal CODTIPONOVCOTIZANTE and optional TIPONOVCOTIZANTE text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoNovCotizante_MFM
    {
        public decimal CODTIPONOVCOTIZANTE { get; set; }
        public string? TIPONOVCOTIZANTE { get; set; }
    }
}
