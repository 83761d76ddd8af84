/*
 * Serves a supervisor's review of the procedures filed by the employees under them. Subordinates
 * come from active EQUIPOTRABAJO_TEO links, and the list query joins each procedure to its type
 * and to the requester's name. GuardarTramiteAutorizacion turns a form action into a new state on
 * TRAMITE_TTL and can also add a row to TRAMITEAUTORIZACION_TTL, which TramitePrc.CargarRevisiones
 * later reads in FECHA order. NombreEmpleado and LeerEmpleado are shared by the queries that
 * return a code and a display name. Each method opens its own connection and finishes its work
 * before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TL.Modelo;

namespace EvbeLio.TL.Proceso
{
    /// <summary>
    /// Gestión de personal de los trámites: el jefe revisa y decide los trámites de sus subordinados (TRAMITE_TTL), cada
    /// decisión queda en TRAMITEAUTORIZACION_TTL con su motivo (MOTIVOMOVIMIENTOTRAMITE_TTL).
    /// </summary>
    public class GestionDePersonalPrc : BasePrc
    {
        public GestionDePersonalPrc(Motor motor) : base(motor)
        {
        }

        /// <summary>
        /// Returns a SQL expression, not a value: first name, a space and first surname, joined
        /// with the database's concatenation operator from Motor.Sql.Concat(). For alias "E" it
        /// yields E.NOMBRE1, op, ' ', op, E.APELLIDO1, which callers alias as NOMBRESEMPLEADO so
        /// that LeerEmpleado can read it.
        /// </summary>
        private string NombreEmpleado(string alias)
        {
            string concat = " " + Motor.Sql.Concat() + " ";
            return alias + ".NOMBRE1" + concat + "' '" + concat + alias + ".APELLIDO1";
        }

        /// <summary>
        /// Los trámites de los subordinados activos del jefe, con los filtros dados (empleado, tipo padre, tipo, estado y
        /// fechas de solicitud), del más reciente al más antiguo.
        /// </summary>
        public Task<List<GestionDePersonalView>> ListaTramitesHijosPorEmpleadoPadre(GestionDePersonalFiltro filtro)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // The join on EQUIPOTRABAJO_TEO with ESTADO 'A' limits rows to procedures of
                // employees currently linked to the given supervisor. The base query already binds
                // CODEMPLEADOPADRE, so each optional filter below only appends an AND clause and
                // its parameter.
                string sql = "SELECT T.CODTRAMITE, T.CODEMPLEADO, " + NombreEmpleado("E") + " NOMBRESEMPLEADO, TT.TIPOTRAMITE, T.CODESTADOTRAMITE, T.FECHASOLICITUD" +
                    " FROM TRAMITE_TTL T INNER JOIN TIPOTRAMITE_TTL TT ON TT.CODTIPOTRAMITE = T.CODTIPOTRAMITE" +
                    " INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = T.CODEMPLEADO" +
                    " INNER JOIN EQUIPOTRABAJO_TEO ET ON ET.CODEMPLEADO = T.CODEMPLEADO AND ET.ESTADO = 'A'" +
                    " WHERE ET.CODEMPLEADOPADRE = " + Motor.CrearParam(dc, "CODEMPLEADOPADRE", filtro.CodEmpleadoPadre);
                // A null filter value adds nothing, so an empty filter lists every subordinate
                // procedure. EnumTipoTramitePadre is matched against the type's parent column, and
                // EnumTipoTramite against the procedure's own type.
                if (filtro.CodEmpleado != null)
                    sql += " AND T.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", filtro.CodEmpleado.Value);
                if (filtro.EnumTipoTramitePadre != null)
                    sql += " AND TT.CODTIPOTRAMITEPADRE = " + Motor.CrearParam(dc, "CODTIPOTRAMITEPADRE", (decimal)filtro.EnumTipoTramitePadre.Value);
                if (filtro.EnumTipoTramite != null)
                    sql += " AND T.CODTIPOTRAMITE = " + Motor.CrearParam(dc, "CODTIPOTRAMITE", (decimal)filtro.EnumTipoTramite.Value);
                if (filtro.EnumEstadoTramite != null)
                    sql += " AND T.CODESTADOTRAMITE = " + Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)filtro.EnumEstadoTramite.Value);
                // Both dates are compared exactly as given, so a FechaFin at midnight admits only
                // requests made up to that instant of the day.
                if (filtro.FechaInicial != null)
                    sql += " AND T.FECHASOLICITUD >= " + Motor.CrearParam(dc, "FECHAINICIAL", filtro.FechaInicial.Value);
                if (filtro.FechaFin != null)
                    sql += " AND T.FECHASOLICITUD <= " + Motor.CrearParam(dc, "FECHAFIN", filtro.FechaFin.Value);
                dc.CommandText = sql + " ORDER BY T.FECHASOLICITUD DESC";

                List<GestionDePersonalView> lista = new List<GestionDePersonalView>();
                // CODESTADOTRAMITE goes through Convert.ToByte before the enum cast, so a stored
                // state outside 0 to 255 throws OverflowException. A null FECHASOLICITUD stays
                // null.
                foreach (DataRow fila in Motor.CargarDatos(dc).Rows)
                    lista.Add(new GestionDePersonalView()
                    {
                        CodTramite = Convert.ToDecimal(fila["CODTRAMITE"]),
                        CodEmpleado = Convert.ToDecimal(fila["CODEMPLEADO"]),
                        NombresEmpleado = fila["NOMBRESEMPLEADO"].ToString(),
                        TipoTramite = fila["TIPOTRAMITE"].ToString(),
                        EstadoTramite = (EnumEstadoTramite)Convert.ToByte(fila["CODESTADOTRAMITE"]),
                        FechaSolicitud = fila["FECHASOLICITUD"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(fila["FECHASOLICITUD"])
                    });
                return Task.FromResult(lista);
            }
        }

        /// <summary>
        /// Aplica la acción del formulario al trámite (Aprobar, Rechazar, Corregir o Eliminar pasan a su estado) y, con
        /// registrarAutorizacion, deja la decisión con su motivo y observación en TRAMITEAUTORIZACION_TTL.
        /// </summary>
        public Task GuardarTramiteAutorizacion(TramiteAutorizacionForm form, bool registrarAutorizacion = true)
        {
            // The action text is matched exactly and case-sensitively. Any other value, including
            // null, throws before a connection is opened, so nothing is written. For example,
            // "Corregir" sets the Corregir state.
            EnumEstadoTramite estado;
            switch (form.Accion)
            {
                case "Aprobar": estado = EnumEstadoTramite.Aprobado; break;
                case "Rechazar": estado = EnumEstadoTramite.Rechazado; break;
                case "Corregir": estado = EnumEstadoTramite.Corregir; break;
                case "Eliminar": estado = EnumEstadoTramite.Eliminado; break;
                default: throw new ApplicationException("Acción no válida para el trámite: " + form.Accion);
            }

            // The state update and the authorization insert share this connection, each through
            // its own command. With registrarAutorizacion false, only the state changes.
            using (IDbConnection cnBD = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cnBD))
                {
                    dc.CommandText = "UPDATE TRAMITE_TTL SET CODESTADOTRAMITE = " + Motor.CrearParam(dc, "CODESTADOTRAMITE", (decimal)estado) +
                        " WHERE CODTRAMITE = " + Motor.CrearParam(dc, "CODTRAMITE", form.CodTramite);
                    Motor.EjecutarNoQuery(dc);
                }
                if (registrarAutorizacion)
                {
                    using (IDbCommand dc = Motor.CrearCommand(cnBD))
                    {
                        // ACCION stores the raw action text. CodEmpleadoValidador goes through
                        // Convert.ToDecimal, so non-numeric text throws FormatException and null
                        // becomes 0. A null motive or observation is bound as DBNull.Value so it
                        // becomes SQL NULL. FECHA is the database's current time from
                        // Motor.Sql.Now(), written into the statement.
                        dc.CommandText = "INSERT INTO TRAMITEAUTORIZACION_TTL (CODTRAMITE, CODEMPLEADOVALIDADOR, ACCION, CODMOTIVOMOVIMIENTOTRAMITE, OBSERVACION, FECHA) VALUES (" +
                            Motor.CrearParam(dc, "CODTRAMITE", form.CodTramite) + ", " +
                            Motor.CrearParam(dc, "CODEMPLEADOVALIDADOR", Convert.ToDecimal(form.CodEmpleadoValidador)) + ", " +
                            Motor.CrearParam(dc, "ACCION", form.Accion) + ", " +
                            Motor.CrearParam(dc, "CODMOTIVOMOVIMIENTOTRAMITE", form.CodMotivoMovimientoTramite == null ? (object)DBNull.Value : form.CodMotivoMovimientoTramite.Value) + ", " +
                            Motor.CrearParam(dc, "OBSERVACION", form.Observacion == null ? (object)DBNull.Value : form.Observacion) + ", " +
                            Motor.Sql.Now() + ")";
                        Motor.EjecutarNoQuery(dc);
                    }
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Los motivos con que se decide un trámite, por nombre.
        /// </summary>
        public Task<List<MotivoMovimientoTramite_M>> ObtenerMotivosMovimientoTramites()
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // The motives are ordered by name. TIPOMOTIVO is read through Convert.ToInt32 and
                // cast to EnumTipoMotivo without checking that it is a defined member.
                dc.CommandText = "SELECT CODMOTIVOMOVIMIENTOTRAMITE, MOTIVOMOVIMIENTOTRAMITE, TIPOMOTIVO FROM MOTIVOMOVIMIENTOTRAMITE_TTL ORDER BY MOTIVOMOVIMIENTOTRAMITE";
                List<MotivoMovimientoTramite_M> lista = new List<MotivoMovimientoTramite_M>();
                foreach (DataRow fila in Motor.CargarDatos(dc).Rows)
                    lista.Add(new MotivoMovimientoTramite_M()
                    {
                        CODMOTIVOMOVIMIENTOTRAMITE = Convert.ToDecimal(fila["CODMOTIVOMOVIMIENTOTRAMITE"]),
                        MOTIVOMOVIMIENTOTRAMITE = fila["MOTIVOMOVIMIENTOTRAMITE"].ToString(),
                        TIPOMOTIVO = (EnumTipoMotivo)Convert.ToInt32(fila["TIPOMOTIVO"])
                    });
                return Task.FromResult(lista);
            }
        }

        /// <summary>
        /// El jefe inmediato del empleado (su vínculo activo y abierto en EQUIPOTRABAJO_TEO), con su nombre; null si no tiene.
        /// </summary>
        public EquipoTrabajo_M CargarJefeInmediato(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // The supervisor's code is aliased as CODEMPLEADO so that LeerEmpleado reads the
                // same columns as in CargarEmpleadoTramite. Only a link that is active and has no
                // FECHAFIN counts; if more than one matches, LeerEmpleado keeps the first row
                // returned.
                dc.CommandText = "SELECT ET.CODEMPLEADOPADRE CODEMPLEADO, " + NombreEmpleado("J") + " NOMBRESEMPLEADO" +
                    " FROM EQUIPOTRABAJO_TEO ET INNER JOIN EMPLEADO_TPP J ON J.CODEMPLEADO = ET.CODEMPLEADOPADRE" +
                    " WHERE ET.CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado) + " AND ET.ESTADO = 'A' AND ET.FECHAFIN IS NULL";
                return LeerEmpleado(Motor.CargarDatos(dc));
            }
        }

        /// <summary>
        /// El empleado (EMPLEADO_TPP) con su nombre; null si no existe.
        /// </summary>
        public EquipoTrabajo_M CargarEmpleadoTramite(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT E.CODEMPLEADO, " + NombreEmpleado("E") + " NOMBRESEMPLEADO FROM EMPLEADO_TPP E WHERE E.CODEMPLEADO = " +
                    Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado);
                return LeerEmpleado(Motor.CargarDatos(dc));
            }
        }

        /// <summary>
        /// Builds the code and name from the first row only. An empty table yields null, which
        /// callers pass through unchanged.
        /// </summary>
        private static EquipoTrabajo_M LeerEmpleado(DataTable dt)
        {
            if (dt.Rows.Count == 0)
                return null;
            return new EquipoTrabajo_M()
            {
                CODEMPLEADO = Convert.ToDecimal(dt.Rows[0]["CODEMPLEADO"]),
                NOMBRESEMPLEADO = dt.Rows[0]["NOMBRESEMPLEADO"].ToString()
            };
        }

        /// <summary>
        /// El correo del empleado (EMAIL de EMPLEADO_TPP); "" si no tiene.
        /// </summary>
        public string ObtenerEmailcodEmpleado(decimal codEmpleado)
        {
            using (IDbConnection cnBD = Motor.CrearConnection())
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT EMAIL FROM EMPLEADO_TPP WHERE CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado);
                // A NULL EMAIL is turned into "" by Convert.ToString, and "" is also the default
                // handed to LeerEscalar.
                return Convert.ToString(Motor.LeerEscalar(dc, ""));
            }
        }
    }
}
