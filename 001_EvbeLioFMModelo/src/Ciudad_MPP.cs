/*
 * A decimal code with two name strings, CIUDAD and CIUDADEXT; no logic.
 */
namespace EvbeLio.FM.Modelo
{
    public class Ciudad_MPP
    {
        public decimal CODCIUDAD { get; set; }
        public string CIUDAD { get; set; }
        public string CIUDADEXT { get; set; }
    }
}
