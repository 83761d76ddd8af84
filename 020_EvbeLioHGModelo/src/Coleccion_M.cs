/*
 * Pairs a CODCOLECCION string with a CODCONCEPTO string, with no logic.
 */
namespace EvbeLio.HG.Modelo
{
    public class Coleccion_M
    {
        public string CODCOLECCION { get; set; }
        public string CODCONCEPTO { get; set; }
    }
}
