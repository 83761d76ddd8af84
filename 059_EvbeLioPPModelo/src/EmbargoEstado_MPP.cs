/*
 * Pairs an embargo state code with its display text.
 */
namespace EvbeLio.PP.Modelo
{
    public class EmbargoEstado_MPP
    {
        public decimal CODEMBARGOESTADO { get; set; }
        public string EMBARGOESTADO { get; set; }
    }
}
