/*
 * Holds a costing-process request's code, Opcion and Lista, filled field by field or all at once
 * through the three-argument constructor.
 */
namespace EvbeLio.CL.Proceso
{
    public class ParamCosteoProceso
    {
        public string CodCosteoProceso;
        public string Opcion;
        public string Lista;

        public ParamCosteoProceso()
        {
        }

        public ParamCosteoProceso(string CodCosteoProceso, string Opcion, string Lista)
        {
            this.CodCosteoProceso = CodCosteoProceso;
            this.Opcion = Opcion;
            this.Lista = Lista;
        }
    }
}
