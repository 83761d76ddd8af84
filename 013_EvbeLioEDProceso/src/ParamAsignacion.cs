/*
 * Carries an evaluation code, set directly or through the one-argument constructor.
 */
namespace EvbeLio.ED.Proceso
{
    public class ParamAsignacion
    {
        public decimal CodEvaluacion;

        public ParamAsignacion() { }
        public ParamAsignacion(decimal CodEvaluacion)
        {
            this.CodEvaluacion = CodEvaluacion;
        }
    }
}
