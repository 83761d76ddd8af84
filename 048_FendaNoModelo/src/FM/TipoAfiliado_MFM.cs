/*
 * Pairs a decimal code with an optional name; it is the uppercase twin of TipoAfiliado_MFM_TO.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoAfiliado_MFM
    {
        public decimal CODTIPOAFILIADO { get; set; }
        public string? TIPOAFILIADO { get; set; }
    }
}
