/*
 * Holds one mass-transfer code in a public field, set through the constructor or directly.
 */
namespace EvbeLio.PP.Proceso
{
    public class ParamTraslado
    {
        public decimal CodTrasladoMasivo;

        public ParamTraslado()
        {
        }

        public ParamTraslado(decimal CodTrasladoMasivo)
        {
            this.CodTrasladoMasivo = CodTrasladoMasivo;
        }
    }
}
