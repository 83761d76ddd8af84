/*
 * Holds one document criterion: its code, its text and a Cumple value kept as a string.
 */
namespace EvbeLio.PE.Modelo
{
    public class CriterioDocOT_M
    {
        public decimal CodCriterioDocumento { get; set; }
        public string CriterioDocumento { get; set; }
        public string Cumple { get; set; }
    }
}
