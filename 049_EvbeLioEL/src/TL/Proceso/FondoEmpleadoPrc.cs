/*
 * Looks up an employee's current open membership in one fund type in FONDOXEMPLEADO_TPP and maps
 * it to a FondoPorEmpleado_TPP. The query runs synchronously, and its connection is disposed
 * before the already-completed task is returned, so awaiting the task does no further database
 * work. TramitePrc calls it for the Administradora and ARL fund types.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Entidades;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Fondo vigente del empleado por tipo de fondo (FONDOXEMPLEADO_TPP), para los trámites de grupo familiar y de cesantías.
    /// </summary>
    public class FondoEmpleadoPrc : BasePrc
    {
        public FondoEmpleadoPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// La afiliación abierta (sin FECHADESAFILIACION) más reciente del empleado al tipo de fondo; null si no tiene.
        /// </summary>
        public Task<FondoPorEmpleado_TPP> ObtenerFondoPorEmpleadoYTipoFondo(decimal codEmpleado, EnumFondoTipo tipoFondo)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // A correlated subquery picks the latest FECHAAFILIACION among the open rows for
                // the same employee and fund type. If two open rows share that date, both are
                // returned. The enum is cast to decimal to match the numeric column.
                dcSel.CommandText = "SELECT CODEMPLEADO, CODFONDO, CODFONDOTIPO, FECHAAFILIACION, FECHADESAFILIACION, FECHAEFECTIVA, NOVEDADTIPO" +
                    " FROM FONDOXEMPLEADO_TPP FEM WHERE FEM.CODEMPLEADO = " + Motor.CrearParam(dcSel, "CODEMPLEADO", codEmpleado) +
                    " AND FEM.CODFONDOTIPO = " + Motor.CrearParam(dcSel, "CODFONDOTIPO", (decimal)tipoFondo) +
                    " AND FEM.FECHADESAFILIACION IS NULL" +
                    " AND FEM.FECHAAFILIACION = (SELECT MAX(FEM2.FECHAAFILIACION) FROM FONDOXEMPLEADO_TPP FEM2" +
                    "  WHERE FEM2.CODEMPLEADO = FEM.CODEMPLEADO AND FEM2.CODFONDOTIPO = FEM.CODFONDOTIPO AND FEM2.FECHADESAFILIACION IS NULL)";
                DataTable tabla = Motor.CargarDatos(dcSel);
                if (tabla.Rows.Count == 0)
                    return Task.FromResult<FondoPorEmpleado_TPP>(null);
                // Only the first row is read. Because of the filter above, FECHADESAFILIACION is
                // always null here, and a null NOVEDADTIPO becomes 0.
                DataRow fila = tabla.Rows[0];
                return Task.FromResult(new FondoPorEmpleado_TPP()
                {
                    CODEMPLEADO = Convert.ToDecimal(fila["CODEMPLEADO"]),
                    CODFONDO = Convert.ToDecimal(fila["CODFONDO"]),
                    CODFONDOTIPO = Convert.ToDecimal(fila["CODFONDOTIPO"]),
                    FECHAAFILIACION = Convert.ToDateTime(fila["FECHAAFILIACION"]),
                    FECHADESAFILIACION = fila["FECHADESAFILIACION"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHADESAFILIACION"]),
                    FECHAEFECTIVA = Convert.ToDateTime(fila["FECHAEFECTIVA"]),
                    NOVEDADTIPO = fila["NOVEDADTIPO"] == DBNull.Value ? 0 : Convert.ToDecimal(fila["NOVEDADTIPO"])
                });
            }
        }
    }
}
