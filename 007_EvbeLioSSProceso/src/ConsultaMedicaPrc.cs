/*
 * Passes the medical consultation filter from callers to ConsultaMedicaBD, which is built on the
 * engine held by the base class, and returns the command it gives back.
 */
using System.Data;

using EVROLIN.HG.BD;
using EvbeLio.SS.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.SS.Proceso
{
    public class ConsultaMedicaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Constructor
        public ConsultaMedicaPrc(Motor MotorPrc)
            : base(MotorPrc) { }
        #endregion

        #region O Cargar Filtro Consulta Medica
        public IDbCommand CargarFiltro(object CodAreaMedica, object CodConsultaTipo, object CodEmpleado, object Fecha, object CodConsultaMotivo)
        {
            // A new data-layer object is made on every call. The five filter values go through
            // unchanged and unchecked, so null or differently typed values reach ConsultaMedicaBD
            // as given.
            ConsultaMedicaBD oConsultaMedicaBD = new ConsultaMedicaBD(this.Motor);
            return oConsultaMedicaBD.CargarFiltro(CodAreaMedica, CodConsultaTipo, CodEmpleado, Fecha, CodConsultaMotivo);
        }
        #endregion
    }
}
