/*
 * Pairs a responsible code with its text.
 */
namespace EvbeLio.PE.Modelo
{
    public class Responsable_MPE
    {
        public decimal CODRESPONSABLE { get; set; }
        public string RESPONSABLE { get; set; }
    }
}
