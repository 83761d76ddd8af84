/*
 * Reads and writes rows of the VigiaXCentroTrabajo_TSO table through the Motor passed to the
 * constructor, which creates the connection, commands, adapters and parameters. Each public
 * operation except ExisteVigiaEnRango first asks Motor.Seguridad for the matching permission code
 * (S, I, U or D). Seleccionar, Insertar, Actualizar and Borrar then record a trail entry in
 * Motor.Auditoria, but only after their database call returns. All commands are built on one
 * shared connection, and the reused command fields are cleared and rebuilt on each call. Loaded
 * rows are read back through DataSource, and ExisteVigiaEnRango checks one employee's date ranges
 * for overlap.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Clase de Acceso a Datos (BD) de la tabla: VigiaXCentroTrabajo
    /// </summary>
    /// <remarks>
    /// Esta clase tiene los métodos básicos de acceso a datos (BD) de la 
    /// Tabla: VigiaXCentroTrabajo
    /// </remarks>
    public class VigiaXCentroTrabajoBD : BaseBD
    {
        #region Miembros
        /// <summary>
        /// Holds the rows loaded by Seleccionar; DataSource returns its VigiaXCentroTrabajo_TSO
        /// table.
        /// </summary>
        private VigiaXCentroTrabajoDs dsVigiaXCentroTrabajo;
        /// <summary>
        /// Filter DataSet whose "Filtro" table is returned by DataSourceFiltro.
        /// </summary>
        private VigiaXCentroTrabajoFltDs dsVigiaXCentroTrabajoFlt;
        /// <summary>
        /// Single connection shared by every command this class creates, including the per-call
        /// commands in CargarFiltro and ExisteVigiaEnRango.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructo BD 
        /// </summary>
        /// <param name="motor">Motor de Base de datos</param>
        /// <remarks>
        /// Se crean los objetos de acceso a datos SGBD
        /// </remarks>
        public VigiaXCentroTrabajoBD(Motor motor)
            : base(motor)
        {
            //Crear los DataSet
            dsVigiaXCentroTrabajo = new VigiaXCentroTrabajoDs();
            dsVigiaXCentroTrabajoFlt = new VigiaXCentroTrabajoFltDs();

            //Crear los objetos de acceso a datos
            cnBD = Motor.CrearConnection();
            // Each operation gets its own command object, so rebuilding one command's text and
            // parameters does not disturb another.
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // The adapters are bound to dcSel and dcSelFiltro, so whatever text those commands
            // hold when an adapter runs is what it loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Carga VigiaXCentroTrabajoDs
        /// </summary>
        /// <param name="codVigia">Parámetro</param>
        public void Seleccionar(decimal codVigia)
        {
            //Verifica si el usuario tiene permiso para ejecutar esta operacion
            Motor.Seguridad.Permiso("VigiaXCentroTrabajo", "S");
            // dcSel is reused on every call; clearing first leaves only the CodVigia parameter
            // created below.
            dcSel.Parameters.Clear();
            // The text returned by Motor.CrearParam is spliced into the SQL as the placeholder for
            // the value it binds to dcSel.
            dcSel.CommandText = "SELECT codvigia, " +
                                       "codcentrotrabajo, " +
                                       "codempleado, " +
                                       "fechaini, " +
                                       "fechafin, " +
                                       "estado " +
                                  "FROM VigiaXCentroTrabajo_TSO " +
                                 "WHERE codvigia = " + Motor.CrearParam(dcSel,"CodVigia", codVigia);

            // Loads through daDatos, which runs dcSel as just rebuilt, into the
            // VigiaXCentroTrabajo_TSO table that DataSource reads back.
            Motor.CargarDatos(dsVigiaXCentroTrabajo, daDatos, "VigiaXCentroTrabajo_TSO");

            //Registra en la auditoria
            string extra = String.Format(" CodVigia={0}", codVigia.ToString());
            // Reached only if the load did not throw, so the trail records completed selections.
            Motor.Auditoria.Pista("SO", "VigiaXCentroTrabajo", "S", extra);
        }
        /// <summary>
        /// Retorna el comando de filtrado
        /// </summary>
        /// <param name="codCentroTrabajo">Parámetro</param>
        /// <param name="codEmpleado">Parámetro</param>
        public IDbCommand CargarFiltro(object codCentroTrabajo, object codEmpleado)
        {
            //Verifica si el usuario tiene permiso para ejecutar esta operacion
            Motor.Seguridad.Permiso("VigiaXCentroTrabajo", "S");

            // A fresh command per call rather than dcSelFiltro itself, so the returned command
            // carries its own extra conditions and parameters; the caller receives it and owns its
            // lifetime.
            IDbCommand dcFilter;
            dcFilter = Motor.CrearCommand(cnBD);
            {
                dcFilter.CommandText = dcSelFiltro.CommandText;
                // DBNull.Value means no filter on that column; passing DBNull for both returns a
                // command with the copied text unchanged. For example, centro 5 with DBNull
                // empleado appends only the CODCENTROTRABAJO condition.
                if (codCentroTrabajo != DBNull.Value)
                    dcFilter.CommandText = dcFilter.CommandText + " AND CODCENTROTRABAJO = " + Motor.CrearParam(dcFilter,"CodCentroTrabajo", codCentroTrabajo);
                if (codEmpleado != DBNull.Value)
                    dcFilter.CommandText = dcFilter.CommandText + " AND CODEMPLEADO = " + Motor.CrearParam(dcFilter, "CodEmpleado", codEmpleado);
            }

            return dcFilter;
        }
        /// <summary>
        /// Insertar en VigiaXCentroTrabajo_TSO
        /// </summary>
        /// <param name="codVigia">Parámetro</param>
        /// <param name="codCentroTrabajo">Parámetro</param>
        /// <param name="codEmpleado">Parámetro</param>
        /// <param name="fechaIni">Parámetro</param>
        /// <param name="fechaFin">Parámetro</param>
        /// <param name="estado">Parámetro</param>
        public void Insertar(decimal codVigia, decimal codCentroTrabajo,
                              decimal codEmpleado, DateTime fechaIni,
                              object fechaFin, string estado)
        {
            //Verifica si el usuario tiene permiso para ejecutar esta operacion
            Motor.Seguridad.Permiso("VigiaXCentroTrabajo", "I");

            // Clearing drops the parameters left from the previous insert on this reused command.
            dcIns.Parameters.Clear();
            // FechaIni and FechaFin are declared here as Date parameters and given their values
            // afterwards, which lets FechaFin take DBNull.Value for an assignment with no end.
            dcIns.CommandText = "INSERT INTO VigiaXCentroTrabajo_TSO (" +
                                      "codvigia, " +
                                      "codcentrotrabajo, " +
                                      "codempleado, " +
                                      "fechaini, " +
                                      "fechafin, " +
                                      "estado) " +
                                "VALUES (" + Motor.CrearParam(dcIns,"CodVigia", codVigia) + ", " +
                                             Motor.CrearParam(dcIns,"CodCentroTrabajo", codCentroTrabajo) + ", " +
                                             Motor.CrearParam(dcIns,"CodEmpleado", codEmpleado) + ", " +
                                             Motor.CrearParam(dcIns,"FechaIni", DbType.Date, 0) + ", " +
                                             Motor.CrearParam(dcIns,"FechaFin", DbType.Date, 0) + ", " +
                                             Motor.CrearParam(dcIns, "Estado", estado) + ")";
            // Values are set by the same names used when the parameters were declared above.
            Motor.ValorParam(dcIns, "FechaIni", fechaIni);
            Motor.ValorParam(dcIns, "FechaFin", fechaFin);

            //Ejecuta la operación
            Motor.EjecutarNoQuery(dcIns);

            //Registra en la auditoria
            string _fechafin = string.Empty;
            // FechaFin is cast to DateTime only when it is not DBNull; an open end leaves an empty
            // value in the audit text.
            if (fechaFin != DBNull.Value) _fechafin = ((DateTime)fechaFin).ToShortDateString();
            string extra = String.Format(" CodVigia={0} CodCentroTrabajo={1} CodEmpleado={2} FechaIni={3} FechaFin{4} Estado={5}", 
                                          codVigia,
                                          codCentroTrabajo.ToString(),
                                          codEmpleado.ToString(),
                                          fechaIni.ToShortDateString(),
                                          _fechafin,
                                          estado.ToString());

            // Runs only after EjecutarNoQuery returns, so an insert that throws leaves no trail
            // entry.
            Motor.Auditoria.Pista("SO", "VigiaXCentroTrabajo", "I", extra);
        }

        /// <summary>
        /// Actualizar VigiaXCentroTrabajo_TSO
        /// </summary>
        /// <param name="codVigia">Parámetro</param>
        /// <param name="codCentroTrabajo">Parámetro</param>
        /// <param name="codEmpleado">Parámetro</param>
        /// <param name="fechaIni">Parámetro</param>
        /// <param name="fechaFin">Parámetro</param>
        /// <param name="estado">Parámetro</param>
        public void Actualizar(decimal codVigia, decimal codCentroTrabajo,
                               decimal codEmpleado, DateTime fechaIni,
                               object fechaFin, string estado)
        {
            //Verifica si el usuario tiene permiso para ejecutar esta operacion
            Motor.Seguridad.Permiso("VigiaXCentroTrabajo", "U");

            // Clearing drops the parameters left from the previous update on this reused command.
            dcUpd.Parameters.Clear();
            // The row is found by codvigia alone and every other column is overwritten, so callers
            // pass all values, not only the changed ones.
            dcUpd.CommandText = "UPDATE VigiaXCentroTrabajo_TSO " +
                                   "SET codcentrotrabajo = " + Motor.CrearParam(dcUpd,"CodCentroTrabajo", codCentroTrabajo) + ", " +
                                      " codempleado = " + Motor.CrearParam(dcUpd,"CodEmpleado", codEmpleado) + ", " +
                                      " fechaini = " + Motor.CrearParam(dcUpd,"FechaIni", DbType.Date, 0) + ", " +
                                      " fechafin = " + Motor.CrearParam(dcUpd,"FechaFin", DbType.Date, 0) + ", " +
                                      " estado = " + Motor.CrearParam(dcUpd,"Estado", estado) +
                                 " WHERE codvigia = " + Motor.CrearParam(dcUpd,"CodVigia", codVigia);
            Motor.ValorParam(dcUpd, "FechaIni", fechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", fechaFin);

            //Ejecuta la operación
            Motor.EjecutarNoQuery(dcUpd);

            //Registra en la auditoria
            string _fechafin = string.Empty;
            // Same rule as in Insertar: the cast happens only for a real end date, otherwise the
            // audit shows it empty.
            if (fechaFin != DBNull.Value) _fechafin = ((DateTime)fechaFin).ToShortDateString();
            string extra = String.Format(" CodVigia={0} CodCentroTrabajo={1} CodEmpleado={2} FechaIni={3} FechaFin{4} Estado={5}",
                                          codVigia,
                                          codCentroTrabajo.ToString(),
                                          codEmpleado.ToString(),
                                          fechaIni.ToShortDateString(),
                                          _fechafin,
                                          estado.ToString());
            Motor.Auditoria.Pista("SO", "VigiaXCentroTrabajo", "U", extra);
        }

        /// <summary>
        /// Borrar de VigiaXCentroTrabajo_TSO
        /// </summary>
        /// <param name="codVigia">Parámetro</param>
        public void Borrar(decimal codVigia)
        {
            //Verifica si el usuario tiene permiso para ejecutar esta operacion
            Motor.Seguridad.Permiso("VigiaXCentroTrabajo", "D");

            // Clearing keeps only the CodVigia parameter on this reused command.
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM VigiaXCentroTrabajo_TSO " +
                                      " WHERE codvigia = " + Motor.CrearParam(dcDel,"CodVigia", codVigia);
            //Ejecuta la operación
            Motor.EjecutarNoQuery(dcDel);

            //Registra en la auditoria
            string extra = String.Format(" CodVigia={0}", codVigia);
            Motor.Auditoria.Pista("SO", "VigiaXCentroTrabajo", "D", extra);
        }

        /// <summary>
        /// Returns true when any other assignment of the same employee, one with a different
        /// codvigia, has a date range touching the range from fechaIni to fechaFin; fechaFin may be
        /// DBNull.Value for an open end. It opens and closes cnBD itself instead of going through
        /// the adapters.
        /// </summary>
        public bool ExisteVigiaEnRango(decimal codVigia, decimal codEmpleado, DateTime fechaIni, object fechaFin)
        {
            IDbCommand dc = null;
            IDataReader drVigia = null;

            try
            {
                dc = Motor.CrearCommand(cnBD);
                // Excluding the given codvigia lets an existing assignment be checked during an
                // update without matching its own row.
                dc.CommandText = "SELECT fechaini, fechafin " +
                                   "FROM VigiaXCentroTrabajo_TSO " +
                                  "WHERE codvigia <> " + Motor.CrearParam(dc, "CodVigia", codVigia) + 
                                    " AND codempleado = " + Motor.CrearParam(dc, "CodEmpleado", codEmpleado);

                cnBD.Open();
                drVigia = Motor.EjecutarReader(dc);
                while (drVigia.Read())
                {
                    DateTime rangoIni = drVigia.GetDateTime(0);
                    // When the existing row has no end, its end is taken as one day after the
                    // later of the two starts, so an open range still covers the new start.
                    // Example: existing from day 10 with no end, new from day 12: rangoFin is day
                    // 13, and the second test below gives 10 <= 12 and 13 >= 12, so true.
                    DateTime rangoFin = (fechaIni <= rangoIni) ? rangoIni.AddDays(1) : fechaIni.AddDays(1);
                    if (!drVigia.IsDBNull(1)) rangoFin = drVigia.GetDateTime(1);

                    object finNuevo = fechaFin;
                    // Same rule for a new range with no end. Example: new from day 5 with no end,
                    // existing from day 10: finNuevo becomes day 11, which is >= 10, so they
                    // overlap.
                    if (fechaFin == DBNull.Value)
                        finNuevo = (fechaIni <= rangoIni) ? rangoIni.AddDays(1) : fechaIni.AddDays(1);

                    // The first test catches an existing range starting inside the new one, the
                    // second a new start falling inside the existing range. Example: existing days
                    // 10 to 20, new days 5 to 8: 5 <= 10 but 8 < 10, and 10 > 5, so there is no
                    // overlap and the loop continues.
                    if (fechaIni <= rangoIni && (DateTime)finNuevo >= rangoIni)
                        return true;
                    else if (rangoIni <= fechaIni && rangoFin >= fechaIni)
                        return true;
                }
                // No rows, or no overlapping row, gives false.
                return false;
            }
            catch
            {
                throw;
            }
            finally
            {
                // The finally block also runs on each return inside the loop, so the connection is
                // closed and the command and reader are disposed whatever the outcome.
                if (cnBD.State.Equals(ConnectionState.Open))
                    cnBD.Close();

                if (dc != null)
                {
                    dc.Dispose();
                    dc = null;
                }

                if (drVigia != null)
                {
                    drVigia.Dispose();
                    drVigia = null;
                }
            }
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Fuente de Datos de VigiaXCentroTrabajoDs
        /// </summary>
        /// <remarks>
        /// Propiedad que retorna la fuente de datos
        /// de la tabla: VigiaXCentroTrabajoDs
        /// </remarks>
        public DataTable DataSource
        {
            // The table name matches the one passed to CargarDatos in Seleccionar; the
            // DataTableCollection indexer returns null when no table has that name.
            get { return dsVigiaXCentroTrabajo.Tables["VigiaXCentroTrabajo_TSO"]; }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsVigiaXCentroTrabajoFlt.Tables["Filtro"]; }
        }
        #endregion

        #region disposing
        /// <summary>
        /// Disponer de los recursos
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            //Si se están liberando los recursos administrados
            if (disposing)
            {
                //Liberar los DataSet
                dsVigiaXCentroTrabajo.Dispose();
                // Managed objects are disposed only when disposing is true, but the fields below
                // are nulled either way, so any method called afterwards hits a null reference.
                dsVigiaXCentroTrabajoFlt.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFiltro.Dispose();
            }

            //Asignaciones nulas
            dsVigiaXCentroTrabajo = null;
            dsVigiaXCentroTrabajoFlt = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFiltro = null;

            //Libera BaseBD
            base.Dispose(disposing);
        }
        #endregion
    }
}
