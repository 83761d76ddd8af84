/*
 * Passes the health status filter for one employee to EstadoSaludBD on the base class engine and
 * returns its command.
 */
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.SS.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class EstadoSaludPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Constructor
        public EstadoSaludPrc(Motor MotorPrc)
            : base(MotorPrc) { }
        #endregion

        #region O Cargar Filtro Estado de salud
        public IDbCommand CargarFiltro(decimal CodEmpleado, object Fecha, object RegistroMedico)
        {
            // CodEmpleado is a decimal, so the employee is always given and can never be null. The
            // date and medical record stay optional objects and are passed through as received.
            EstadoSaludBD oEstadoSaludBD = new EstadoSaludBD(this.Motor);
            return oEstadoSaludBD.CargarFiltro(CodEmpleado, Fecha, RegistroMedico);
        }
        #endregion
    }
}
