/*
 * Carries the period string for a compensatory run, set through either constructor.
 */
namespace EvbeLio.CL.Proceso
{
    public class ParamCompensatorioProceso
    {
        public string Periodo;

        public ParamCompensatorioProceso()
        { }

        public ParamCompensatorioProceso(string Periodo)
        {
            this.Periodo = Periodo;
        }
    }

}
