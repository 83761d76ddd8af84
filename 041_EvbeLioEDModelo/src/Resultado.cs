/*
 * Generic outcome: an int validity flag and a message.
 */
namespace EvbeLio.ED.Modelo
{
    public class Resultado
    {
        public int Valido { get; set; }
        public string Mensaje { get; set; }
    }
}
