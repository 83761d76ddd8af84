using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Seleccion de empleados para liquidar (LiquidarSeleccionUC, opcion Retiros): los empleados con retiro confirmado
    /// cuya fecha de liquidacion del retiro esta entre las dos fechas, que LiquidarSeleccionBD consulta.
    /// </summary>
    public class LiquidarSeleccionPrc : BasePrc
    {
        public LiquidarSeleccionPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        public DataTable ObtenerEmpleados(DateTime FechaIni, DateTime FechaFin)
        {
            using (LiquidarSeleccionBD LiquidarSeleccionBD = new LiquidarSeleccionBD(Motor))
            {
                return LiquidarSeleccionBD.ObtenerEmpleados(FechaIni, FechaFin);
            }
        }
    }
}
