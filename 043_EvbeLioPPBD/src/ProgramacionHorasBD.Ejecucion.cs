/*
 * Reads hour-programming data for one responsible employee's execution screen and for the notices
 * sent about it. ObtenerDatosFiltroEjecucion loads the matching lines with their headers in one
 * query and then loads the related employees and executed hours in two more batched queries. It
 * assembles each row in memory, fetching state names through ObtenerEstadoEjecucion on the shared
 * cnBD connection and caching them per call. The e-mail lookups and
 * SeleccionarNotificacionEjecucion each open their own context and materialize their results
 * before it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Pieza de ProgramacionHorasBD con lo que ProgramacionHorasPrc llama para la ejecución de
    /// horas y sus avisos, y que ninguna otra pieza trae.
    /// </summary>
    public partial class ProgramacionHorasBD : BaseBD
    {
        /// <summary>
        /// Una fila por línea de las programaciones del responsable, con horas programadas
        /// (aceptadas), ejecutadas y pendientes, y la referencia de sus documentos digitales.
        /// </summary>
        public List<ProgramacionHorasFiltroEjecucion> ObtenerDatosFiltroEjecucion(ProgramacionHorasDetFiltro Modelo, decimal CodFuncionalidad, decimal CodEmpleadoResponsable)
        {
            // The context is disposed when this block ends, so every query is turned into a list
            // inside it.
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Only lines whose header belongs to CodEmpleadoResponsable are returned, whatever
                // the other filters say.
                var query = from phd in contexto.ProgramacionHorasDet_VPP
                            join ph in contexto.ProgramacionHoras_VPP on phd.CODPROGRAMACION equals ph.CODPROGRAMACION
                            where ph.CODEMPLEADORESPONSABLE == CodEmpleadoResponsable
                            select new { phd, ph };
                // A filter value of zero or less means "no filter", so a default Modelo returns
                // every line of the responsible employee.
                if (Modelo.CODPROGRAMACION > 0)
                    query = query.Where(x => x.phd.CODPROGRAMACION == Modelo.CODPROGRAMACION);
                if (Modelo.CODEMPLEADO > 0)
                    query = query.Where(x => x.phd.CODEMPLEADO == Modelo.CODEMPLEADO);
                if (Modelo.NUMVINCULACION > 0)
                    query = query.Where(x => x.phd.NUMVINCULACION == Modelo.NUMVINCULACION);
                if (Modelo.CODESTADOEJECUCIONHORA > 0)
                    query = query.Where(x => x.phd.CODESTADOEJECUCIONHORA == Modelo.CODESTADOEJECUCIONHORA);
                // Materializing here lets the key lists below be built from exactly the rows that
                // will be returned.
                var lista = query.ToList();

                var numVinculaciones = lista.Select(x => x.phd.NUMVINCULACION).Distinct().ToList();
                var codProgramaciones = lista.Select(x => x.phd.CODPROGRAMACION).Distinct().ToList();
                // All employees and executed hours are fetched in one query each, keyed on the
                // distinct values, instead of one query per row.
                var empleados = contexto.EmpleadoVinculacionDet_MPP.Where(x => numVinculaciones.Contains(x.NUMVINCULACION)).ToList();
                var ejecutadas = contexto.ProgHorasEjecutadas_MPP.Where(x => codProgramaciones.Contains(x.CODPROGRAMACION)).ToList();
                // This cache lives for one call, so each distinct state code costs a single
                // database read however many rows share it.
                var estados = new Dictionary<decimal, string>();

                return lista.Select(x =>
                {
                    // Prefers the employee record matching both NUMVINCULACION and VINCULACIONDET,
                    // and falls back to any record with the same NUMVINCULACION. If neither
                    // exists, the name, position and dependency fields become empty strings.
                    var empleado = empleados.FirstOrDefault(e => e.NUMVINCULACION == x.phd.NUMVINCULACION && e.VINCULACIONDET == x.phd.VINCULACIONDET) ?? empleados.FirstOrDefault(e => e.NUMVINCULACION == x.phd.NUMVINCULACION);
                    // Sums every executed-hours record of this exact line, and is 0 when there are
                    // none. With 10 accepted hours and records of 4 and 2, HORASPENDIENTES is 10 -
                    // 6 = 4. It goes negative if more hours were executed than accepted.
                    decimal horasEjecutadas = ejecutadas.Where(e => e.CODPROGRAMACION == x.phd.CODPROGRAMACION && e.CODPROGRAMACIONDET == x.phd.CODPROGRAMACIONDET).Sum(e => e.HORASEJECUTADAS);
                    if (!estados.ContainsKey(x.phd.CODESTADOEJECUCIONHORA))
                        estados[x.phd.CODESTADOEJECUCIONHORA] = ObtenerEstadoEjecucion(x.phd.CODESTADOEJECUCIONHORA);
                    // FECHANOTIFICACION is always null here, and the dates are formatted with the
                    // current culture's short date pattern.
                    return new ProgramacionHorasFiltroEjecucion
                    {
                        CODPROGRAMACION = x.phd.CODPROGRAMACION,
                        CODPROGRAMACIONDET = x.phd.CODPROGRAMACIONDET,
                        PROGRAMACION = x.ph.PROGRAMACION,
                        FECHAINI = x.ph.FECHAINI.ToShortDateString(),
                        FECHAFIN = x.ph.FECHAFIN.ToShortDateString(),
                        CODEMPLEADORESPONSABLE = x.ph.CODEMPLEADORESPONSABLE,
                        EMPLEADORESPONSABLE = x.ph.EMPLEADORESPONSABLE,
                        CODDEPENDENCIARESPONSABLE = x.ph.CODDEPENDENCIARESPONSABLE,
                        DEPENDENCIARESPONSABLE = x.ph.DEPENDENCIARESPONSABLE,
                        CODEMPLEADO = x.phd.CODEMPLEADO,
                        CODESTADOPROGRAMACIONHORAS = x.ph.CODESTADOPROGRAMACIONHORAS,
                        ESTADOPROGRAMACIONHORAS = x.ph.ESTADOPROGRAMACIONHORAS,
                        FECHANOTIFICACION = null,
                        HORASPROGRAMADAS = x.phd.HORASACEPTADAS,
                        HORASEJECUTADAS = horasEjecutadas,
                        HORASPENDIENTES = x.phd.HORASACEPTADAS - horasEjecutadas,
                        NUMVINCULACION = x.phd.NUMVINCULACION,
                        NOMBRE = empleado == null ? string.Empty : empleado.EMPLEADO,
                        CARGOEMPRESA = empleado == null ? string.Empty : empleado.CARGO,
                        CODDEPENDENCIA = empleado == null ? string.Empty : empleado.CODDEPENDENCIA,
                        CODESTAOEJECUCIONHORA = x.phd.CODESTADOEJECUCIONHORA,
                        ESTADOEJECUCIONHORA = estados[x.phd.CODESTADOEJECUCIONHORA],
                        CodFuncionalidad = CodFuncionalidad,
                        Referencia = "{\"Func\":\"" + CodFuncionalidad.ToString() + "\",\"Param1\":\"" + x.phd.CODPROGRAMACION.ToString() + "\",\"Param2\":\"" + x.phd.CODPROGRAMACIONDET.ToString() + "\",\"Param3\":\"" + x.phd.CODEMPLEADO.ToString() + "\"}"
                    };
                }).ToList();
            }
        }

        /// <summary>
        /// Returns the display name of an execution state with a direct SQL read on cnBD, outside
        /// the EF context used by the caller.
        /// </summary>
        private string ObtenerEstadoEjecucion(decimal CodEstadoEjecucionHora)
        {
            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                // The value is bound as a command parameter; only the placeholder text returned by
                // CrearParam is concatenated into the SQL.
                cmd.CommandText = "SELECT ESTADOEJECUCIONHORA FROM ESTADOSEJECUCIONHORAS_TPP WHERE CODESTADOEJECUCIONHORA = " + Motor.CrearParam(cmd, "CodEstadoEjecucionHora", CodEstadoEjecucionHora);
                return Motor.LeerEscalar(cmd, "").ToString();
            }
        }

        /// <summary>
        /// Correo de cada empleado con líneas en la programación (uno por vinculación).
        /// </summary>
        public List<CorreoEmpleado> ObtenerCorreosEmpleados(decimal CodProgramacion)
        {
            // Returns one entry per vinculación found in the programación's lines. An employee
            // with two vinculaciones in it appears twice, with the same EMAIL.
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Distinct NUMVINCULACION values of the lines come first so the join below is
                // limited to them.
                var numVinculaciones = contexto.ProgramacionHorasDet_MPP.Where(x => x.CODPROGRAMACION == CodProgramacion).Select(x => x.NUMVINCULACION).Distinct().ToList();
                // Vinculaciones without a matching employee row are dropped by the inner join.
                var lista = (from v in contexto.Vinculacion_MPP
                             join e in contexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                             where numVinculaciones.Contains(v.NUMVINCULACION)
                             select new { e.CODEMPLEADO, v.NUMVINCULACION, e.APELLIDO1, e.APELLIDO2, e.NOMBRE1, e.NOMBRE2, e.EMAIL }).ToList();
                // The anonymous rows are copied into CorreoEmpleado after the database query has
                // run.
                return lista.Select(x => new CorreoEmpleado
                {
                    CODEMPLEADO = x.CODEMPLEADO,
                    NUMVINCULACION = x.NUMVINCULACION,
                    APELLIDO1 = x.APELLIDO1,
                    APELLIDO2 = x.APELLIDO2,
                    NOMBRE1 = x.NOMBRE1,
                    NOMBRE2 = x.NOMBRE2,
                    EMAIL = x.EMAIL
                }).ToList();
            }
        }

        /// <summary>
        /// Correo del responsable de la programación, a quien se avisa la ejecución del
        /// empleado indicado.
        /// </summary>
        public List<CorreoEmpleado> ObtenerCorreosEmpleadosSuperior(decimal CodProgramacion, decimal? CodEmpleado)
        {
            // The recipient is the programación's responsible employee, found through
            // CODEMPLEADORESPONSABLE.
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // Returns an empty list when the programación does not exist or its responsible
                // code has no employee row.
                var lista = (from ph in contexto.ProgramacionHoras_MPP
                             join e in contexto.Empleado_MPP on ph.CODEMPLEADORESPONSABLE equals e.CODEMPLEADO
                             where ph.CODPROGRAMACION == CodProgramacion
                             select new { e.CODEMPLEADO, e.APELLIDO1, e.APELLIDO2, e.NOMBRE1, e.NOMBRE2, e.EMAIL }).ToList();
                // NUMVINCULACION is left at its default here, unlike in ObtenerCorreosEmpleados.
                return lista.Select(x => new CorreoEmpleado
                {
                    CODEMPLEADO = x.CODEMPLEADO,
                    APELLIDO1 = x.APELLIDO1,
                    APELLIDO2 = x.APELLIDO2,
                    NOMBRE1 = x.NOMBRE1,
                    NOMBRE2 = x.NOMBRE2,
                    EMAIL = x.EMAIL
                }).ToList();
            }
        }

        /// <summary>
        /// Datos de la programación y de la línea ejecutada para avisar al responsable; null si
        /// la línea no existe.
        /// </summary>
        public ProgramacionHorasFiltroDet SeleccionarNotificacionEjecucion(ProgramacionHorasDet_VPP Modelo)
        {
            // Only CODPROGRAMACION and CODPROGRAMACIONDET of Modelo are read; the line is looked
            // up again so the result reflects the stored header.
            using (BDContextoProgramacionHoras contexto = new BDContextoProgramacionHoras(Motor))
            {
                // The line and header views are joined so that one record carries both the
                // employee of the line and the header's responsible data.
                var registro = (from phd in contexto.ProgramacionHorasDet_VPP
                                join ph in contexto.ProgramacionHoras_VPP on phd.CODPROGRAMACION equals ph.CODPROGRAMACION
                                where phd.CODPROGRAMACION == Modelo.CODPROGRAMACION && phd.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET
                                select new { phd.CODPROGRAMACIONDET, phd.CODEMPLEADO, ph }).FirstOrDefault();
                // If the pair of keys matches no line, callers receive null and must check for it.
                if (registro == null) return null;
                // Only header fields plus the line's key and employee are filled; hours and states
                // are not part of this result.
                return new ProgramacionHorasFiltroDet
                {
                    CODPROGRAMACION = registro.ph.CODPROGRAMACION,
                    CODPROGRAMACIONDET = registro.CODPROGRAMACIONDET,
                    PROGRAMACION = registro.ph.PROGRAMACION,
                    FECHAINI = registro.ph.FECHAINI.ToShortDateString(),
                    FECHAFIN = registro.ph.FECHAFIN.ToShortDateString(),
                    CODEMPLEADORESPONSABLE = registro.ph.CODEMPLEADORESPONSABLE,
                    EMPLEADORESPONSABLE = registro.ph.EMPLEADORESPONSABLE,
                    CODDEPENDENCIARESPONSABLE = registro.ph.CODDEPENDENCIARESPONSABLE,
                    DEPENDENCIARESPONSABLE = registro.ph.DEPENDENCIARESPONSABLE,
                    CODEMPLEADO = registro.CODEMPLEADO,
                    CODESTADOPROGRAMACIONHORAS = registro.ph.CODESTADOPROGRAMACIONHORAS,
                    ESTADOPROGRAMACIONHORAS = registro.ph.ESTADOPROGRAMACIONHORAS
                };
            }
        }
    }
}
