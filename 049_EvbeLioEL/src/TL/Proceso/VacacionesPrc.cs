using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Periodos y fechas de las vacaciones del trámite de vacaciones: los periodos de derecho pendientes
    /// (VACACIONESDERECHO_TCL en estado 'P', como los lee 009 InformeVacacionesBD) y la fecha final según el calendario.
    /// </summary>
    public class VacacionesPrc : BasePrc
    {
        public VacacionesPrc(Motor motor) : base(motor)
        {
        }

        private List<PeriodoVacaciones> LeerPeriodos(IDbCommand dc)
        {
            return Motor.CargarDatos(dc).Rows.Cast<DataRow>().Select(fila => new PeriodoVacaciones()
            {
                NumVinculacion = Convert.ToDecimal(fila["NUMVINCULACION"]),
                Periodo = Convert.ToDecimal(fila["PERIODO"]),
                FechaInicio = fila["FECHAINI"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAINI"]),
                FechaFin = fila["FECHAFIN"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHAFIN"]),
                Dias = fila["DIAS"] == DBNull.Value ? 0 : Convert.ToDecimal(fila["DIAS"])
            }).ToList();
        }

        /// <summary>
        /// Los periodos de vacaciones pendientes de las vinculaciones del empleado, del más antiguo al más reciente.
        /// </summary>
        public Task<List<PeriodoVacaciones>> ObtenerPeriodoVacacionesPorEmpleado(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT VD.NUMVINCULACION, VD.PERIODO, VD.FECHAINI, VD.FECHAFIN, VD.DIAS FROM VACACIONESDERECHO_TCL VD" +
                    " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION" +
                    " WHERE V.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado) + " AND VD.ESTADO = 'P' AND VD.PERIODO NOT IN (998, 999)" +
                    " ORDER BY VD.FECHAFIN";
                return Task.FromResult(LeerPeriodos(dc));
            }
        }

        /// <summary>
        /// Si la fecha de disfrute cae después de causado algún periodo pendiente de la vinculación.
        /// </summary>
        public Task<bool> ValidaFechaEntrePeriodo(decimal numVinculacion, DateTime fechaDisfrute)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT COUNT(*) FROM VACACIONESDERECHO_TCL VD WHERE VD.NUMVINCULACION = " + Motor.CrearParam(dc, "NUMVINCULACION", numVinculacion) +
                    " AND VD.ESTADO = 'P' AND VD.PERIODO NOT IN (998, 999) AND VD.FECHAFIN <= " + Motor.CrearParam(dc, "FECHADISFRUTE", fechaDisfrute);
                return Task.FromResult(Convert.ToDecimal(Motor.LeerEscalar(dc, 0)) > 0);
            }
        }

        /// <summary>
        /// La fecha final de unas vacaciones: el día en que se completan los días hábiles pedidos desde la fecha inicial,
        /// contando según el calendario.
        /// </summary>
        public Task<FechaVacaciones> CalcularFechaVacaciones(FechaVacaciones fechaVacaciones)
        {
            using (EvbeLio.SS.Proceso.AusenciaPrc ausenciaPrc = new EvbeLio.SS.Proceso.AusenciaPrc(Motor))
            {
                DateTime fecha = fechaVacaciones.FechaInicial.Date;
                decimal habiles = 0;
                while (true)
                {
                    habiles += ausenciaPrc.DiasHabiles(fecha, fecha, fechaVacaciones.CodCalendario);
                    if (habiles >= fechaVacaciones.Dias)
                        break;
                    fecha = fecha.AddDays(1);
                }
                fechaVacaciones.FechaFinal = fecha;
            }
            return Task.FromResult(fechaVacaciones);
        }

        /// <summary>
        /// El periodo que sigue al último de la vinculación (el que unas vacaciones proyectadas anticipan): empieza el día
        /// después de su fecha final, dura un año y da los mismos días; null si la vinculación no tiene periodos.
        /// </summary>
        public Task<PeriodoVacaciones> ObtenerPeriodoVacacionesProyectadasPorVinculacion(decimal numVinculacion)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT VD.NUMVINCULACION, VD.PERIODO, VD.FECHAINI, VD.FECHAFIN, VD.DIAS FROM VACACIONESDERECHO_TCL VD WHERE VD.NUMVINCULACION = " +
                    Motor.CrearParam(dc, "NUMVINCULACION", numVinculacion) + " AND VD.PERIODO NOT IN (998, 999) ORDER BY VD.FECHAFIN DESC";
                PeriodoVacaciones ultimo = LeerPeriodos(dc).FirstOrDefault();
                if (ultimo == null || ultimo.FechaFin == null)
                    return Task.FromResult<PeriodoVacaciones>(null);
                return Task.FromResult(new PeriodoVacaciones()
                {
                    NumVinculacion = numVinculacion,
                    Periodo = ultimo.Periodo + 1,
                    FechaInicio = ultimo.FechaFin.Value.AddDays(1),
                    FechaFin = ultimo.FechaFin.Value.AddYears(1),
                    Dias = ultimo.Dias
                });
            }
        }
    }
}
