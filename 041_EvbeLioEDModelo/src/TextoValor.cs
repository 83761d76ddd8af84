/*
 * A value-text pair, both stored as strings.
 */
namespace EvbeLio.ED.Modelo
{
    public class TextoValor
    {
        public string Valor { get; set; }
        public string Texto { get; set; }
    }
}
