/*
 * Pairs an acrecimiento novedad code with its text.
 */
namespace EvbeLio.PP.Modelo
{
    public class NovedadAcrecimiento_MPP
    {

        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
    }
}
