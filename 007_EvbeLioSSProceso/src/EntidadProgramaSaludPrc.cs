/*
 * Passes the entity and company filter values to EntidadProgramaSaludBD, built on the base class
 * engine, and returns its command to the caller.
 */
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.SS.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class EntidadProgramaSaludPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Constructor
        public EntidadProgramaSaludPrc(Motor MotorPrc)
            : base(MotorPrc) { }
        #endregion

        #region O Cargar Filtro Entidad Programa Salud
        public IDbCommand CargarFiltro(object EntidadProgramaSalud, object oCodEmpresa)
        {
            // A new data-layer object is made per call, and both filter values are passed through
            // untouched, with no null check here.
            EntidadProgramaSaludBD oEntidadProgramaSaludBD = new EntidadProgramaSaludBD(this.Motor);
            return oEntidadProgramaSaludBD.CargarFiltro(EntidadProgramaSalud, oCodEmpresa);
        }
        #endregion
    }
}
