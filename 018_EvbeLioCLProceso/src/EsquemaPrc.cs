/*
 * Passes the scheme code, name and type filter values to EsquemaBD.CargarFiltro on the shared
 * Motor and returns the command it builds.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using System.Data;

namespace EvbeLio.CL.Proceso
{
    public class EsquemaPrc : BasePrc
    {
        public EsquemaPrc(Motor MotorBD) : base(MotorBD) { }

        public IDbCommand CargarFiltro(object CodEsquema, object Esquema, object TipoEsquema)                
        {
            EsquemaBD bd = new EsquemaBD(Motor);
            return bd.CargarFiltro(CodEsquema, Esquema, TipoEsquema);
        }
    }
}
