/*
 * Looks up a dependency's name by code, forwarding to ClasesGeneralesBD after rejecting an empty
 * code.
 */
using EvbeLio.CL.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public class ClasesGeneralesPrc : BasePrc
    {
        Motor motor;
        ClasesGeneralesBD bdClasesGenerales;

        public ClasesGeneralesPrc(Motor MotorBD) : base(MotorBD)
        {
            bdClasesGenerales = new ClasesGeneralesBD(MotorBD);
        }

        public string DarNombreDependenciaSinImportarEstadoActual(string CodDependencia)
        {
            // An empty code is rejected with ApplicationException before any query. A null code
            // fails on the Equals call itself.
            if (CodDependencia.Equals("")) throw new System.ApplicationException("El codigo de la dependencia no puede ser vacio");
            return bdClasesGenerales.DarNombreDependenciaSinImportarEstadoActual(CodDependencia);
        }
    }
}
