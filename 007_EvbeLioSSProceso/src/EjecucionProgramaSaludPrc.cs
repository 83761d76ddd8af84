/*
 * Passes the health program execution filter to EjecucionProgramaSaludBD on the base class engine,
 * and returns the resulting command to the caller.
 */
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.SS.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class EjecucionProgramaSaludPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Constructor
        public EjecucionProgramaSaludPrc(Motor MotorPrc)
            : base(MotorPrc) { }
        #endregion

        #region O Cargar Filtro Ejecución Programa Salud
        public IDbCommand CargarFiltro(object CodProgramaSalud, object FechaIni, object FechaFin, object CodEntidadProgramaSalud)
        {
            // A fresh data-layer object is built on each call. The program, start date, end date
            // and entity values are passed through untouched, so any range check must happen in
            // EjecucionProgramaSaludBD.
            EjecucionProgramaSaludBD oEjecucionProgramaSaludBD = new EjecucionProgramaSaludBD(this.Motor);
            return oEjecucionProgramaSaludBD.CargarFiltro(CodProgramaSalud, FechaIni, FechaFin, CodEntidadProgramaSalud);
        }
        #endregion
    }
}
