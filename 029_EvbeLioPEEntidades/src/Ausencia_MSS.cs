/*
 * Holds a single decimal NUMVINCULACION with a public getter and setter, and no other logic.
 */
namespace EvbeLio.PE.Entidades
{
    public class Ausencia_MSS
    {
        public decimal NUMVINCULACION { get; set; }
    }
}
