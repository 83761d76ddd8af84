/*
 * Pairs a Valor string with its TipoValor string, both null until set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PasoAPensionadoValor_M_TO
    {
        public string Valor { get; set; } = null!;
        public string TipoValor { get; set; } = null!;
    }
}
