/*
 * Pairs a decimal CODFUNCION code with its FUNCION text.
 */
namespace EvbeLio.EO.Modelo
{
    public class Funcion_MEO
    {
        public decimal CODFUNCION { get; set; }
        public string FUNCION { get; set; }
    }
}
