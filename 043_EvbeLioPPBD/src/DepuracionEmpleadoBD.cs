/*
 * Reads and writes an employee's DepuracionEmpleado_TPP row within a process. It also handles the
 * current and reported values kept per catalogue column for the employee, for each Familiar entry
 * and for each VinculacionDet line, plus the employee's validation steps. Nearly every method
 * clears the shared command _dc, builds its SQL with parameters through Motor, and then does one
 * of three things: fills a named table of the shared dataset through the adapter bound to _dc,
 * runs a non-query, or reads rows into dictionaries while opening and closing the shared
 * connection itself. Write methods keep a fixed order: reload the affected rows, serialize them as
 * the before image, change the database, reload, and hand both images to the audit trail. Calls on
 * one instance must not overlap, since each one rewrites the same command text and parameters and
 * loads into the same dataset.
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
    /// Every query goes through Motor, which BaseBD supplies. It creates the connection and
    /// commands and turns named values into parameters plus their placeholder text. Through
    /// Motor.Sql it gives provider-specific SQL pieces such as concatenation, upper-casing, casts
    /// and date literals. It also runs loads, scalars and non-queries, reads configuration and
    /// writes audit entries.
    /// </summary>
    public class DepuracionEmpleadoBD : BaseBD
    {
        //Objetos de acceso a datos.
        IDbConnection _cnBD;
        /// <summary>
        /// Main command, used by nearly every method. Each method first clears its parameters and
        /// then assigns new CommandText, so whatever an earlier call left there is discarded. The
        /// insert loops rely on the parameters staying in place between the rows of a single call.
        /// </summary>
        IDbCommand _dc;
        /// <summary>
        /// Second command on the same connection, used only by
        /// ActualizarFamiliarContactoEmergencia. It lets that update run in the middle of
        /// EditarFamiliarColumna's loop without wiping the INSERT text and parameters already
        /// prepared in _dc.
        /// </summary>
        IDbCommand _dc2;
        /// <summary>
        /// Adapter created over _dc, so every CargarDatos call runs whatever text and parameters
        /// _dc holds at that moment. A method must finish building _dc before it loads.
        /// </summary>
        IDbDataAdapter _da;
        /// <summary>
        /// Dataset holding every table this class loads. The public properties hand out its tables
        /// by name, so what a property returns depends on which load ran last for that table.
        /// </summary>
        DepuracionPlantaProcesoDs _ds;
        private bool _esHumanoEL { get; set; }
        private decimal _usuario { get; set; }
        /// <summary>
        /// These properties return the table objects inside _ds itself. The write methods therefore
        /// serialize straight from them right after reloading, and callers see the rows of the most
        /// recent load.
        /// </summary>
        public DataTable DepuracionEmpleadoDataTable
        {
            get { return _ds.Tables["DepuracionEmpleado"]; }
        }
        public DataTable DepuracionEmpleadoFiltroDataTable
        {
            get { return _ds.Tables["DepuracionEmpleadoFiltro"]; }
        }
        public DataTable DepuracionEmpleadoColumnaDataTable
        {
            get { return _ds.Tables["DepuracionEmpleadoColumna"]; }
        }
        public DataTable FiltroFamiliarDataTable
        {
            get { return _ds.Tables["FiltroFamiliar"]; }
        }
        public DataTable FamiliarColumnaDataTable
        {
            get { return _ds.Tables["FamiliarColumna"]; }
        }
        public DataTable FiltroVinculacionDetHistoriaDataTable
        {
            get { return _ds.Tables["FiltroVinculacionDetHistoria"]; }
        }
        public DataTable VinculacionDetColumnaDataTable
        {
            get { return _ds.Tables["VinculacionDetColumna"]; }
        }
        /// <summary>
        /// Column code that EditarFamiliarColumna treats specially. When a Familiar entry is saved
        /// with this column, the reported value of that column is first reset to "N" on every
        /// Familiar entry of the employee.
        /// </summary>
        public enum enumDepuracionColumna
        {
            ContactoEmergencia = 71
        }

        /// <summary>
        /// Builds its own connection and both commands on it, binds the adapter to _dc and creates
        /// the empty dataset. The connection is not opened here: reader-based methods open and
        /// close it themselves, and loads, scalars and non-queries are left to Motor.
        /// </summary>
        public DepuracionEmpleadoBD(Motor MotorBD, bool esHumanoEL, decimal usuario)
            : base(MotorBD)
        {
            _cnBD = Motor.CrearConnection();
            _dc = Motor.CrearCommand(_cnBD);
            _dc2 = Motor.CrearCommand(_cnBD);
            _da = Motor.CrearDataAdapter(_dc);
            _ds = new DepuracionPlantaProcesoDs();
            _esHumanoEL = esHumanoEL;
            _usuario = usuario;
        }

        /// <summary>
        /// Loads the DepuracionEmpleado_TPP row matching process, dependency and employee into
        /// DepuracionEmpleado. It then records the read in the audit trail under marker "S", with
        /// the loaded rows serialized as JSON. Unlike the guarded overload, this one always
        /// queries.
        /// </summary>
        public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, observacionrector, observacioninconsistencias, numvinculacion, vinculaciondet, coddepuracionestadoemp, coddepuracionestadomotivo, motivootros, codestadoempfinal, coddepuracionestadoori " //
                + "FROM DepuracionEmpleado_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.CargarDatos(_ds, _da, "DepuracionEmpleado");
            string json = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "S", json);
        }
        /// <summary>
        /// Same query as the first overload, but it writes no audit entry and runs only when the
        /// guard below allows it. The write methods use this overload for their before and after
        /// images.
        /// </summary>
        public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleado, bool auditoriaConsulta)
        {
            // The test reduces to "provider is not SqlClient, or no transaction is active". The
            // load is therefore skipped only under SqlClient with an open transaction. In that
            // case nothing is read, and DepuracionEmpleadoDataTable keeps the rows it held before
            // the call.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                _dc.Parameters.Clear();
                _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, observacionrector, observacioninconsistencias, numvinculacion, vinculaciondet, coddepuracionestadoemp, coddepuracionestadomotivo, motivootros, codestadoempfinal, coddepuracionestadoori " //
                    + "FROM DepuracionEmpleado_TPP " //
                    + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                    + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                    + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
                Motor.CargarDatos(_ds, _da, "DepuracionEmpleado");
            }
        }
        /// <summary>
        /// Same load as Seleccionar, without the guard and without an audit entry.
        /// </summary>
        public void SeleccionarSimple(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, observacionrector, observacioninconsistencias, numvinculacion, vinculaciondet, coddepuracionestadoemp, coddepuracionestadomotivo, motivootros, codestadoempfinal, coddepuracionestadoori " //
                + "FROM DepuracionEmpleado_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.CargarDatos(_ds, _da, "DepuracionEmpleado");
        }
        /// <summary>
        /// Loads every column row of the employee for the process and dependency, with current
        /// value, reported value and change flag. It has the same guard as Seleccionar, and both
        /// InsertarEmpleadoColumna overloads use it for their before and after images.
        /// </summary>
        public void SeleccionarEmpleadoColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                _dc.Parameters.Clear();
                _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, coddepuracioncolumna, valoractual, valorreportado, cambio " //
                    + "FROM DepuracionEmpleadoColumna_TPP " //
                    + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                    + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                    + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
                Motor.CargarDatos(_ds, _da, "DepuracionEmpleadoColumna");
            }
        }

        /// <summary>
        /// Loads the column rows of one edited Familiar entry, identified by its consecutivo among
        /// the employee's rows. EditarFamiliarColumna and EliminarFamiliarColumna use it for their
        /// audit images. The load is skipped under SqlClient with an active transaction.
        /// </summary>
        public void SeleccionarFamiliarColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivo)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                _dc.Parameters.Clear();
                _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, consecutivo, coddepuracioncolumna, valoractual, valorreportado, cambio, consecutivoref " //
                    + "FROM FamiliarColumna_TPP " //
                    + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                    + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                    + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                    + "AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo);
                Motor.CargarDatos(_ds, _da, "FamiliarColumna");
            }
        }

        /// <summary>
        /// Loads the column rows of one edited VinculacionDet entry by consecutivo, including the
        /// numvinculacionref and vinculaciondetref that point back to the stored line.
        /// EditarVinculacionDetColumna uses it for its audit images, and it has the same guard.
        /// </summary>
        public void SeleccionarVinculacionDetColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivo)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                _dc.Parameters.Clear();
                _dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleado, consecutivo, coddepuracioncolumna, valoractual, valorreportado, cambio, numvinculacionref, vinculaciondetref " //
                    + "FROM VinculacionDetColumna_TPP " //
                    + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                    + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                    + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                    + "AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo);
                Motor.CargarDatos(_ds, _da, "VinculacionDetColumna");
            }
        }
        /// <summary>
        /// Loads the rows of a process and dependency into DepuracionEmpleadoFiltro, ordered by
        /// employee code, joined with their state description and the employee's name parts. The
        /// LEFT JOIN keeps rows with no Empleado_VIPP match, leaving their names null. The INNER
        /// JOINs drop rows whose process or state has no match.
        /// </summary>
        public void CargarFiltroEL(string codDepuracionProceso, string codDependencia, object codEmpleado, object codDepuracionEstadoEmp)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dee.depuracionestadoemp, e.nombre1, e.nombre2, e.apellido1, e.apellido2 " //
                + "FROM DepuracionEmpleado_TPP de " //
                + "INNER JOIN DepuracionProceso_TPP dp " //
                + "ON de.coddepuracionproceso = dp.coddepuracionproceso " //
                + "INNER JOIN DepuracionEstadoEmp_TPP dee " //
                + "ON de.coddepuracionestadoemp = dee.coddepuracionestadoemp " //
                + "LEFT JOIN Empleado_VIPP e " //
                + "ON de.codempleado = e.codempleado " //
                + "WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND de.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
            // Only DBNull.Value turns a filter off. A C# null or an empty string still adds the
            // condition with that value.
            if (codEmpleado != DBNull.Value)
            {
                _dc.CommandText += " AND de.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            }
            if (codDepuracionEstadoEmp != DBNull.Value)
            {
                _dc.CommandText += " AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp);
            }
            _dc.CommandText += " ORDER BY de.codempleado";
            Motor.CargarDatos(_ds, _da, "DepuracionEmpleadoFiltro");
        }

        /// <summary>
        /// CodDependencia (capital C) is a prefix matched with LIKE, while codDependencia (lower
        /// case) adds an exact match when not empty. Example: prefix "12" with an empty
        /// codDependencia keeps dependencies 12, 120 and 1234. A null prefix becomes "%" and
        /// matches every dependency.
        /// </summary>
        public void CargarFiltroELEmp(string codDepuracionProceso, string codDependencia, object codEmpleado, object codDepuracionEstadoEmp, string CodDependencia, object codEstadoEmpFinal)
        {
            _dc.Parameters.Clear();
            // The state table is joined twice. dee describes the current state, and def, returned
            // as depuracionestadoEnt, describes codestadoempfinal. Because def is an INNER JOIN,
            // rows with a null or unmatched final state are dropped, and so are dependencies
            // missing from Dependencia_teo. Dependencia comes from a correlated subquery,
            // upper-cased, and is null when nothing matches.
            _dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dee.depuracionestadoemp, " //
                +"def.depuracionestadoemp depuracionestadoEnt , e.nombre1, e.nombre2, e.apellido1, e.apellido2, " //
                + "(select UPPER(dependenciaext) from DEPENDENCIAACTIVA_VIEO where coddependencia = de.coddependencia) Dependencia " //
                + "FROM DepuracionEmpleado_TPP de " //
                + "INNER JOIN DepuracionProceso_TPP dp " //
                + "ON de.coddepuracionproceso = dp.coddepuracionproceso " //
                + "INNER JOIN Dependencia_teo dep ON dep.coddependencia = de.coddependencia " //
                + "INNER JOIN DepuracionEstadoEmp_TPP dee " //
                + "ON de.coddepuracionestadoemp = dee.coddepuracionestadoemp " //
                + "INNER JOIN DepuracionEstadoEmp_TPP def " //
                + "ON de.codestadoempfinal = def.coddepuracionestadoemp " //
                + "LEFT JOIN Empleado_VIPP e " //
                + "ON de.codempleado = e.codempleado " //
                + "WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND de.coddependencia LIKE " + Motor.CrearParam(_dc, "prefijoDependencia", CodDependencia + "%");
            // Here an empty string also means no filter. ToString is called on each optional
            // value, so callers pass DBNull.Value or a real value, never a C# null.
            if (codEmpleado != DBNull.Value && !codEmpleado.ToString().Equals(""))
            {
                _dc.CommandText += " AND de.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            }
            if (codDepuracionEstadoEmp != DBNull.Value && !codDepuracionEstadoEmp.ToString().Equals(""))
            {
                _dc.CommandText += " AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp);
            }
            // Equals is called on codDependencia directly, so it must not be null. When set, it is
            // ANDed with the LIKE prefix, so prefix "12" with exact value "34" returns no rows.
            if (!codDependencia.Equals(""))
            {
                _dc.CommandText += " AND (de.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia.ToString()) + ")";
            }
            if (codEstadoEmpFinal != DBNull.Value && !codEstadoEmpFinal.ToString().Equals(""))
            {
                _dc.CommandText += " AND CODESTADOEMPFINAL = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal.ToString());
            }
            _dc.CommandText += " ORDER BY de.codempleado";
            Motor.CargarDatos(_ds, _da, "DepuracionEmpleadoFiltro");
        }
        /// <summary>
        /// Builds a command but does not run it. The command holds only parameters and a chain of
        /// conditions, each starting with " AND ". No SELECT or WHERE is written, so the caller
        /// must put a query ending in a WHERE clause in front of CommandText before running it,
        /// keeping the parameters. Each argument equal to DBNull.Value is left out.
        /// </summary>
        public IDbCommand CargarFiltro(object codDepuracionProceso, object codDependencia, object fechaCorte, object fechaIni, object numDocumento, object nombre1, object apellido1, object codEmpleado, object codDepuracionEstadoEmp, object codEstadoEmpFinal)
        {
            IDbCommand dc;
            // A new command on the shared connection rather than _dc, so building this filter
            // leaves _dc untouched. The returned object belongs to the caller.
            dc = Motor.CrearCommand(_cnBD);
            {
                if (codDepuracionProceso != DBNull.Value)
                {
                    dc.CommandText += " AND CODDEPURACIONPROCESO = " + Motor.CrearParam(dc, "CODDEPURACIONPROCESO", codDepuracionProceso.ToString());
                }
                if (codDependencia != DBNull.Value)
                {
                    dc.CommandText += " AND CODDEPENDENCIA = " + Motor.CrearParam(dc, "CODDEPENDENCIA", codDependencia.ToString());
                }
                // The two date filters are written as literals rather than parameters. The value
                // is parsed by Fecha.ParseFecha, turned into a short date string in the current
                // culture, and then made into SQL by Motor.Sql.Fecha, so the literal depends on
                // that culture's short date format.
                if (fechaCorte != DBNull.Value)
                {
                    dc.CommandText += " AND FECHACORTE = " + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(fechaCorte.ToString()).ToShortDateString());
                }
                if (fechaIni != DBNull.Value)
                {
                    dc.CommandText += " AND FECHAINICIO = " + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(fechaIni.ToString()).ToShortDateString());
                }
                if (numDocumento != DBNull.Value)
                {
                    dc.CommandText += " AND NUMDOCUMENTO = " + Motor.CrearParam(dc, "NUMDOCUMENTO", numDocumento);
                }
                if (nombre1 != DBNull.Value)
                {
                    dc.CommandText += " AND NOMBRE1 = " + Motor.CrearParam(dc, "NOMBRE1", nombre1.ToString());
                }
                if (apellido1 != DBNull.Value)
                {
                    dc.CommandText += " AND APELLIDO1 = " + Motor.CrearParam(dc, "APELLIDO1", apellido1.ToString());
                }
                if (codEmpleado != DBNull.Value)
                {
                    dc.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dc, "CODEMPLEADO", codEmpleado);
                }
                // Several states can be passed as one comma-separated value, with one parameter
                // per item. Example: "1, 4" splits into "1" and " 4", which is trimmed to "4".
                // That gives parameters CODDEPURACIONESTADOEMP0 and CODDEPURACIONESTADOEMP1 inside
                // a single IN list. String.Join enumerates the Select once, and that is when the
                // parameters are created. An empty string still yields one parameter with an empty
                // value.
                if (codDepuracionEstadoEmp != DBNull.Value)
                {
                    string[] estados = Convert.ToString(codDepuracionEstadoEmp).Split(',');
                    dc.CommandText += " AND CODDEPURACIONESTADOEMP IN (" + String.Join(",", estados.Select((estado, i) => Motor.CrearParam(dc, "CODDEPURACIONESTADOEMP" + i, estado.Trim()))) + ")";
                }
                if (codEstadoEmpFinal != DBNull.Value)
                {
                    dc.CommandText += " AND CODESTADOEMPFINAL = " + Motor.CrearParam(dc, "CODESTADOEMPFINAL", codEstadoEmpFinal);
                }

            }
            return dc;
        }
        /// <summary>
        /// Fills FiltroFamiliar with one row per Familiar entry of the employee as seen in this
        /// process, ordered by parentesco. The first half returns stored Familiar_TPP rows not yet
        /// edited in the process, with consecutivo 0, editado 0 and consecutivoref holding the
        /// Familiar consecutivo. The second half returns entries rebuilt from FamiliarColumna_TPP,
        /// with their own consecutivo and editado 1.
        /// </summary>
        public void CargarFiltroFamiliar(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            // In both halves the name is nombre unless nombre equals 'NU'; in that case nombre1, a
            // space and apellido1 are joined with the provider's concatenation. A null nombre also
            // takes the ELSE branch, because a comparison with null is not true. A stored row
            // counts as edited when any process row has consecutivoref equal to its consecutivo,
            // whatever the dependency.
            _dc.CommandText = "SELECT f.codempleado, 0 consecutivo, "
                            + "CASE WHEN f.nombre <> 'NU' THEN f.nombre ELSE f.nombre1 " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " f.apellido1 END nombre, "
                            + "p.codparentesco, p.parentesco, f.contactoemergencia, f.consecutivo consecutivoref, 0 editado "
                            + "FROM Familiar_TPP f "
                            + "INNER JOIN Parentesco_TPP p "
                            + "ON f.codparentesco = p.codparentesco "
                            + "WHERE f.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                            + "AND NOT EXISTS ( "
                            + "    SELECT 1 "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    WHERE fc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                            + "    AND f.codempleado = fc.codempleado "
                            + "    AND f.consecutivo = fc.consecutivoref "
                            + ") "
                            + "UNION "
                            + "SELECT fc.codempleado, fc.consecutivo, "
                            + "CASE WHEN fc2.nombre <> 'NU' THEN fc2.nombre ELSE fc3.nombre1 " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " fc4.apellido1 END nombre, "
                            + "fc.codparentesco, fc.parentesco, fc5.contactoemergencia, fc.consecutivoref, 1 editado "
                            + "FROM ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.consecutivoref, p.codparentesco, p.parentesco "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN Parentesco_TPP p ON fc.valorreportado = " + Motor.Sql.ConvChar("p.codparentesco") + " "
                            + "    WHERE fc.coddepuracionproceso = " + Motor.NombreParam("codDepuracionProceso") + " "
                            + "    AND fc.codempleado = " + Motor.NombreParam("codEmpleado") + " "
                            + "    AND " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODPARENTESCO' "
                            + "    AND dc.activo = 1 "
                            + ") fc "
                            + "LEFT JOIN ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.valorreportado nombre "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'NOMBRE' "
                            + "    AND dc.activo = 1 "
                            + ") fc2 ON fc.coddepuracionproceso = fc2.coddepuracionproceso AND fc.codempleado = fc2.codempleado AND fc.consecutivo = fc2.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.valorreportado nombre1 "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'NOMBRE1' "
                            + "    AND dc.activo = 1 "
                            + ") fc3 ON fc.coddepuracionproceso = fc3.coddepuracionproceso AND fc.codempleado = fc3.codempleado AND fc.consecutivo = fc3.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.valorreportado apellido1 "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'APELLIDO1' "
                            + "    AND dc.activo = 1 "
                            + ") fc4 ON fc.coddepuracionproceso = fc4.coddepuracionproceso AND fc.codempleado = fc4.codempleado AND fc.consecutivo = fc4.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT "
                            + "        fc.coddepuracionproceso, "
                            + "        fc.codempleado, "
                            + "        fc.consecutivo, "
                            + "        fc.valorreportado contactoemergencia "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CONTACTOEMERGENCIA' "
                            + "    AND dc.activo = 1 "
                            + ") fc5 ON fc.coddepuracionproceso = fc5.coddepuracionproceso AND fc.codempleado = fc5.codempleado AND fc.consecutivo = fc5.consecutivo  "
                            + "ORDER BY parentesco";
            // The second half puts the per-column rows back together. The CODPARENTESCO row, which
            // must exist and match Parentesco_TPP, is the base. The NOMBRE, NOMBRE1, APELLIDO1 and
            // CONTACTOEMERGENCIA rows are attached by LEFT JOIN on process, employee and
            // consecutivo, so a missing column just gives a null field. Only active columns count.
            // The parameters are reused by name, and UNION drops duplicate rows.
            Motor.CargarDatos(_ds, _da, "FiltroFamiliar");
        }

        /// <summary>
        /// Sums the reported values of column 72 over the employee's FamiliarColumna_TPP rows in
        /// the given process. The process must have codtipoproceso 2 and coddepuracionestado 2.
        /// Example: three rows reporting "1", "0" and "1" give 2. Every reported value of that
        /// column must be castable to DECIMAL, or the database rejects the query.
        /// </summary>
        public decimal ValidarDependienteTributarioFamiliar(decimal codEmpleado, string CodDepuracionProceso)
        {
            _dc.Parameters.Clear();
            // SUM over no rows is NULL in SQL, so the sum is wrapped with SiNulo and the fallback
            // 0. A non-matching process or an employee without such rows therefore yields 0.
            _dc.CommandText = "SELECT " + Motor.Sql.SiNulo("SUM(CAST (VALORREPORTADO AS DECIMAL))", "0") + " VALOR " //
                + @"                                 FROM FAMILIARCOLUMNA_TPP FC
                                INNER JOIN depuracionproceso_tpp DP ON DP.CODDEPURACIONPROCESO = FC.CODDEPURACIONPROCESO
                                 WHERE 
                            FC.CODEMPLEADO = " + Motor.CrearParam(_dc, "CodEmpleado", codEmpleado) + " " //
                + @"  AND FC.CODDEPURACIONCOLUMNA = 72 AND                             
                            DP.CODTIPOPROCESO = 2 AND
                            DP.CODDEPURACIONESTADO = 2 AND 
                            DP.CODDEPURACIONPROCESO = " + Motor.CrearParam(_dc, "CodDepuracionProceso", CodDepuracionProceso);
            // An aggregate without GROUP BY always returns exactly one row, so LeerEscalar gets
            // the wrapped sum and Convert.ToDecimal receives a number.
            return Convert.ToDecimal(Motor.LeerEscalar(_dc));
        }

        /// <summary>
        /// Lists only the edited Familiar entries of the employee in this process that have at
        /// least one column row with cambio = 1, into the same FiltroFamiliar table. The name here
        /// is always nombre1, a space and apellido1. nombre and the contact column are not read.
        /// Each entry still needs a CODPARENTESCO value that matches Parentesco_TPP.
        /// </summary>
        public void CargarFiltroFamiliarEditados(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT fc.codempleado, fc.consecutivo, "
                            + "fc2.nombre1 " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " fc3.apellido1 nombre, "
                            + "fc.codparentesco, fc.parentesco, fc.consecutivoref, 1 editado "
                            + "FROM ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.consecutivoref, p.codparentesco, p.parentesco "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN Parentesco_TPP p ON fc.valorreportado = " + Motor.Sql.ConvChar("p.codparentesco") + " "
                            + "    WHERE fc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                            + "    AND fc.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                            + "    AND " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODPARENTESCO' "
                            + "    AND dc.activo = 1 "
                            + ") fc "
                            + "LEFT JOIN ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.valorreportado nombre1 "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'NOMBRE1' "
                            + "    AND dc.activo = 1 "
                            + ") fc2 ON fc.coddepuracionproceso = fc2.coddepuracionproceso AND fc.codempleado = fc2.codempleado AND fc.consecutivo = fc2.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT fc.coddepuracionproceso, fc.codempleado, fc.consecutivo, fc.valorreportado apellido1 "
                            + "    FROM FamiliarColumna_TPP fc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'FAMILIAR' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'APELLIDO1' "
                            + "    AND dc.activo = 1 "
                            + ") fc3 ON fc.coddepuracionproceso = fc3.coddepuracionproceso AND fc.codempleado = fc3.codempleado AND fc.consecutivo = fc3.consecutivo "
                            + "WHERE EXISTS ("
                            + "    SELECT 1 FROM FamiliarColumna_TPP fc4"
                            + "    WHERE fc.coddepuracionproceso = fc4.coddepuracionproceso"
                            + "    AND fc.codempleado = fc4.codempleado"
                            + "    AND fc.consecutivo = fc4.consecutivo"
                            + "    AND fc4.cambio = 1"
                            + ") "
                            + "ORDER BY parentesco";
            Motor.CargarDatos(_ds, _da, "FiltroFamiliar");
        }


        /// <summary>
        /// Fills FiltroVinculacionDetHistoria with the employee's VinculacionDet_TPP lines as seen
        /// in this process. Stored lines come with consecutivo 0 and editado 0; lines rebuilt from
        /// VinculacionDetColumna_TPP come with editado 1. A stored line is hidden when an edited
        /// copy in this process refers to it, or when it is the line named by the employee's
        /// DepuracionEmpleado_TPP row for the process.
        /// </summary>
        public void CargarFiltroVinculacionDetHistoria(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            // fechaini is turned into text: the year, then '0' joined to the month and cut to its
            // last two characters, then the same for the day. Example: month 3 becomes "03", month
            // 11 stays "11", and day 7 becomes "07". The result has the yyyyMMdd layout that
            // ObtenerValor also produces, so text order matches date order among stored lines.
            _dc.CommandText = "SELECT vd.codempleado, 0 consecutivo, " //
                            + Motor.Sql.Year("vd.fechaini") + " " + Motor.Sql.Concat() + " " + Motor.Sql.SubStrRight(Motor.Sql.Cadena("0") + Motor.Sql.Concat() + " " + Motor.Sql.Month("vd.fechaini"), 2) + " " + Motor.Sql.Concat() + " " + Motor.Sql.SubStrRight(Motor.Sql.Cadena("0") + Motor.Sql.Concat() + " " + Motor.Sql.Day("vd.fechaini"), 2) + " fechaini, " //
                            + "vn.vinculacionnovedad, " //
                            + "ce.cargoempresa, " //
                            + "vd.grado , vd.numvinculacion numvinculacionref, vd.vinculaciondet vinculaciondetref, 0 editado " //
                            + "FROM VinculacionDet_TPP vd " //
                            + "INNER JOIN VinculacionNovedad_TPP vn " //
                            + "ON vd.codvinculacionnovedad = vn.codvinculacionnovedad " //
                            + "INNER JOIN CargoEmpresa_TPP ce " //
                            + "ON vd.codcargoempresa = ce.codcargoempresa " //
                            + "INNER JOIN AliasNumeroDet_TH an1 " //
                            + "ON an1.codaliasnumero = 'VPHLVN' " //
                            + "INNER JOIN AliasNumeroDet_TH an2 " //
                            + "ON an2.codaliasnumero = 'VPHLSL' " //
                            + "WHERE vd.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                            + "AND vd.fechaini IS NOT NULL "
                            + "AND vd.tiporeg IN (1, 2) "
                            + "AND (an1.codentrada = " + Motor.Sql.ConvChar("vd.codvinculacionnovedad") + " OR an2.codentrada = " + Motor.Sql.ConvChar("vd.codsituacionlaboral") + ") "
                            + "AND NOT EXISTS ( "
                            + "    SELECT 1 "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    WHERE lc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                            + "    AND vd.codempleado = lc.codempleado "
                            + "    AND vd.numvinculacion = lc.numvinculacionref "
                            + "    AND vd.vinculaciondet = lc.vinculaciondetref "
                            + ") "
                            + "AND NOT EXISTS ( "
                            + "    SELECT 1 "
                            + "    FROM DepuracionEmpleado_TPP de "
                            + "    WHERE de.coddepuracionproceso = " + Motor.NombreParam("codDepuracionProceso") + " "
                            + "    AND vd.codempleado = de.codempleado "
                            + "    AND vd.numvinculacion = de.numvinculacion "
                            + "    AND vd.vinculaciondet = de.vinculaciondet "
                            + ") "
                            + "UNION "
                            + "SELECT lc.codempleado, lc.consecutivo, lc.fechaini, "
                            + "lc2.vinculacionnovedad, "
                            + "lc3.cargoempresa, "
                            + "lc4.grado , lc.numvinculacionref, lc.vinculaciondetref, 1 editado "
                            + "FROM ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, lc.valorreportado fechaini "
                            + "    , lc.numvinculacionref, lc.vinculaciondetref "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE lc.coddepuracionproceso = " + Motor.NombreParam("codDepuracionProceso") + " "
                            + "    AND lc.codempleado = " + Motor.NombreParam("codEmpleado") + " "
                            + "    AND " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'FECHAINI' "
                            + "    AND dc.activo = 1 "
                            + ") lc "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, vn.vinculacionnovedad "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN VinculacionNovedad_TPP vn ON lc.valorreportado = " + Motor.Sql.ConvChar("vn.codvinculacionnovedad") + " "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODVINCULACIONNOVEDAD' "
                            + "    AND dc.activo = 1 "
                            + ") lc2 ON lc.coddepuracionproceso = lc2.coddepuracionproceso AND lc.codempleado = lc2.codempleado AND lc.consecutivo = lc2.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, ce.cargoempresa "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN CargoEmpresa_TPP ce ON lc.valorreportado = " + Motor.Sql.ConvChar("ce.codcargoempresa") + " "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODCARGOEMPRESA' "
                            + "    AND dc.activo = 1 "
                            + ") lc3 ON lc.coddepuracionproceso = lc3.coddepuracionproceso AND lc.codempleado = lc3.codempleado AND lc.consecutivo = lc3.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, lc.valorreportado grado "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'GRADO' "
                            + "    AND dc.activo = 1 "
                            + ") lc4 ON lc.coddepuracionproceso = lc4.coddepuracionproceso AND lc.codempleado = lc4.codempleado AND lc.consecutivo = lc4.consecutivo "
                            + "ORDER BY fechaini";
            // AliasNumeroDet_TH is joined twice on a code alone, which pairs every line with every
            // alias row of both codes. The WHERE keeps a line when its novelty code is an an1
            // entry or its codsituacionlaboral is an an2 entry, and UNION removes the repeats this
            // pairing creates. If either alias code has no rows, no stored line is returned. In
            // the edited half, the FECHAINI row is required.
            Motor.CargarDatos(_ds, _da, "FiltroVinculacionDetHistoria");
        }

        /// <summary>
        /// Returns only the edited VinculacionDet lines of the employee in this process that have
        /// at least one column row with cambio = 1. They go into the same
        /// FiltroVinculacionDetHistoria table and are ordered by the reported fechaini text.
        /// </summary>
        public void CargarFiltroVinculacionDetHistoriaEditados(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT lc.codempleado, lc.consecutivo, lc.fechaini, " //
                            + "lc2.vinculacionnovedad, " //
                            + "lc3.cargoempresa, " //
                            + "lc4.grado , lc.numvinculacionref, lc.vinculaciondetref, 1 editado " //
                            + "FROM ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, lc.valorreportado fechaini "
                            + "    , lc.numvinculacionref, lc.vinculaciondetref "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE lc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                            + "    AND lc.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                            + "    AND " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'FECHAINI' "
                            + "    AND dc.activo = 1 "
                            + ") lc "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, vn.vinculacionnovedad "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN VinculacionNovedad_TPP vn ON lc.valorreportado = " + Motor.Sql.ConvChar("vn.codvinculacionnovedad") + " "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODVINCULACIONNOVEDAD' "
                            + "    AND dc.activo = 1 "
                            + ") lc2 ON lc.coddepuracionproceso = lc2.coddepuracionproceso AND lc.codempleado = lc2.codempleado AND lc.consecutivo = lc2.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, ce.cargoempresa "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    INNER JOIN CargoEmpresa_TPP ce ON lc.valorreportado = " + Motor.Sql.ConvChar("ce.codcargoempresa") + " "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'CODCARGOEMPRESA' "
                            + "    AND dc.activo = 1 "
                            + ") lc3 ON lc.coddepuracionproceso = lc3.coddepuracionproceso AND lc.codempleado = lc3.codempleado AND lc.consecutivo = lc3.consecutivo "
                            + "LEFT JOIN ( "
                            + "    SELECT lc.coddepuracionproceso, lc.codempleado, lc.consecutivo, lc.valorreportado grado "
                            + "    FROM VinculacionDetColumna_TPP lc "
                            + "    INNER JOIN DepuracionColumna_TPP dc ON lc.coddepuracioncolumna = dc.coddepuracioncolumna "
                            + "    WHERE " + Motor.Sql.Upper("dc.objeto") + " = 'VINCULACIONDETHISTORIA' "
                            + "    AND " + Motor.Sql.Upper("dc.columna") + " = 'GRADO' "
                            + "    AND dc.activo = 1 "
                            + ") lc4 ON lc.coddepuracionproceso = lc4.coddepuracionproceso AND lc.codempleado = lc4.codempleado AND lc.consecutivo = lc4.consecutivo "
                            + "WHERE EXISTS ("
                            + "    SELECT 1 FROM VinculacionDetColumna_TPP lc5"
                            + "    WHERE lc.coddepuracionproceso = lc5.coddepuracionproceso"
                            + "    AND lc.codempleado = lc5.codempleado"
                            + "    AND lc.consecutivo = lc5.consecutivo"
                            + "    AND lc5.cambio = 1"
                            + ") "
                            + "ORDER BY fechaini";
            Motor.CargarDatos(_ds, _da, "FiltroVinculacionDetHistoria");
        }

        /// <summary>
        /// Creates the employee's DepuracionEmpleado_TPP row with the given state and copies the
        /// same value into coddepuracionestadoori. It then reloads the row through the guarded
        /// Seleccionar and records it in the audit trail under marker "I".
        /// </summary>
        public void InsertarEmpleado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal codDepuracionEstadoEmp, object observacionRector)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO DepuracionEmpleado_TPP (coddepuracionproceso, coddependencia, codempleado, coddepuracionestadoemp, observacionrector, coddepuracionestadoori) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) + ", " //
                + "    " + Motor.CrearParam(_dc, "observacionRector", observacionRector) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionEstadoOri", codDepuracionEstadoEmp) //
                + ")";
            Motor.EjecutarNoQuery(_dc);
            // The reload goes through the guarded overload. Under SqlClient with an active
            // transaction it is skipped, and the JSON describes whatever rows the table held from
            // an earlier load.
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string json = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "I", json);
        }

        /// <summary>
        /// Sets the state, the observation, the final state and coddepuracionestadoori (to the same
        /// value as the state) on one row. The audit call receives the new image first and the old
        /// one second. If no row matches, the UPDATE changes nothing and both images describe the
        /// same rows.
        /// </summary>
        public void ActualizarEmpleado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal codDepuracionEstadoEmp, object observacionRector, decimal codEstadoEmpFinal)
        {
            // The before image must be serialized here, before the UPDATE runs and before the
            // second Seleccionar refills the same table.
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) + ", " //
                + "observacionrector = " + Motor.CrearParam(_dc, "observacionRector", observacionRector) + ", " //
                + "codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + ", " //
                + "coddepuracionestadoori = " + Motor.CrearParam(_dc, "codDepuracionEstadoOri", codDepuracionEstadoEmp) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// This overload changes only observacioninconsistencias and codestadoempfinal and leaves
        /// both state columns as they are. The audit steps match the other overload.
        /// </summary>
        public void ActualizarEmpleado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, object observacionesEntidad, decimal codEstadoEmpFinal)
        {
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET observacioninconsistencias = " + Motor.CrearParam(_dc, "observacionesEntidad", observacionesEntidad) + ", " //
                + "codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo, jsonAnterior);
        }


        /// <summary>
        /// Changes the state only while the row is still at state 1, because the WHERE includes
        /// CODDEPURACIONESTADOEMP = 1. For a row in any other state the UPDATE affects nothing and
        /// raises no error, and the audit entry is still written with matching images.
        /// </summary>
        public void ActualizarDepuracionEstado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, object Estado)
        {
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET CODDEPURACIONESTADOEMP = " + Motor.CrearParam(_dc, "CODDEPURACIONESTADOEMP", Estado) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND CODDEPURACIONESTADOEMP = 1";
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Sets codestadoempfinal only on a row whose state is 5 and whose final state is still 1;
        /// any other row is left unchanged without error. The value is carried in a parameter named
        /// CODDEPURACIONESTADOEMP, a name that matters only inside this command.
        /// </summary>
        public void ActualizarDepuracionEstadoFinal(string codDepuracionProceso, string codDependencia, decimal codEmpleado, object Estado)
        {
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET CODESTADOEMPFINAL = " + Motor.CrearParam(_dc, "CODDEPURACIONESTADOEMP", Estado) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND CODDEPURACIONESTADOEMP = 5 AND CODESTADOEMPFINAL = 1";
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Replaces all column rows of the employee for the process and dependency: it deletes
        /// every existing row, then inserts one per dictionary, so an empty list leaves none. Each
        /// dictionary must hold CodDepuracionColumna, ValorActual, ValorReportado and Cambio, or
        /// the indexer throws KeyNotFoundException. Lists from ColumnasALista have no Cambio key,
        /// so callers must add it.
        /// </summary>
        public void InsertarEmpleadoColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, List<Dictionary<string, object>> columnas)
        {
            SeleccionarEmpleadoColumna(codDepuracionProceso, codDependencia, codEmpleado);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoColumnaDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "DELETE FROM DepuracionEmpleadoColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(_dc);
            _dc.Parameters.Clear();
            // The INSERT is built once with four parameters that have no value yet. The loop then
            // only sets their values through ValorParam and executes, so the process, dependency
            // and employee parameters stay fixed for every row.
            _dc.CommandText = "INSERT INTO DepuracionEmpleadoColumna_TPP (coddepuracionproceso, coddependencia, codempleado, coddepuracioncolumna, valoractual, valorreportado, cambio) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionColumna") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorActual") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorReportado") + ", " //
                + "    " + Motor.CrearParam(_dc, "cambio") //
                + ")";
            foreach (Dictionary<string, object> columna in columnas)
            {
                Motor.ValorParam(_dc, "codDepuracionColumna", columna["CodDepuracionColumna"]);
                Motor.ValorParam(_dc, "valorActual", columna["ValorActual"]);
                Motor.ValorParam(_dc, "valorReportado", columna["ValorReportado"]);
                Motor.ValorParam(_dc, "cambio", columna["Cambio"]);
                Motor.EjecutarNoQuery(_dc);
            }
            SeleccionarEmpleadoColumna(codDepuracionProceso, codDependencia, codEmpleado);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoColumnaDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleadoColumna", "U", jsonNuevo, jsonAnterior);
        }

        //Actualiza las columnas del empleado del los objetos indicados
        public void InsertarEmpleadoColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, List<Dictionary<string, object>> columnas, List<string> objetos)
        {
            // Same flow as the overload above, but the DELETE removes only rows whose catalogue
            // objeto is in objetos. Rows of other objetos survive, and only the given columns are
            // rewritten.
            SeleccionarEmpleadoColumna(codDepuracionProceso, codDependencia, codEmpleado);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoColumnaDataTable);
            _dc.Parameters.Clear();
            // The objetos values are written as string literals through Motor.Sql.Cadena and
            // compared with the upper-cased objeto, so they must be given in upper case. Example:
            // "FAMILIAR" matches a stored "Familiar", while "familiar" matches nothing. The list
            // needs at least one entry so the IN list is valid SQL.
            _dc.CommandText = "DELETE FROM DepuracionEmpleadoColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND EXISTS (SELECT 1 FROM DepuracionColumna_TPP " //
                + " WHERE DepuracionEmpleadoColumna_TPP.coddepuracioncolumna = DepuracionColumna_TPP.coddepuracioncolumna " //
                + " AND " + Motor.Sql.Upper("DepuracionColumna_TPP.objeto") + " IN (" + String.Join(",", objetos.Select(x => Motor.Sql.Cadena(x))) + "))";
            Motor.EjecutarNoQuery(_dc);
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO DepuracionEmpleadoColumna_TPP (coddepuracionproceso, coddependencia, codempleado, coddepuracioncolumna, valoractual, valorreportado, cambio) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionColumna") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorActual") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorReportado") + ", " //
                + "    " + Motor.CrearParam(_dc, "cambio") //
                + ")";
            foreach (Dictionary<string, object> columna in columnas)
            {
                Motor.ValorParam(_dc, "codDepuracionColumna", columna["CodDepuracionColumna"]);
                Motor.ValorParam(_dc, "valorActual", columna["ValorActual"]);
                Motor.ValorParam(_dc, "valorReportado", columna["ValorReportado"]);
                Motor.ValorParam(_dc, "cambio", columna["Cambio"]);
                Motor.EjecutarNoQuery(_dc);
            }
            SeleccionarEmpleadoColumna(codDepuracionProceso, codDependencia, codEmpleado);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoColumnaDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleadoColumna", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Sets the state, the reason code, motivootros, the final state, coddepuracionestadoori
        /// (same value as the state) and the observation in one UPDATE. The before and after audit
        /// steps are the same as in ActualizarEmpleado.
        /// </summary>
        public void ActualizarInexistente(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal codDepuracionEstadoEmp, decimal codDepuracionEstadoMotivo, object motivoOtros, decimal codEstadoEmpFinal, object observacionRector)
        {
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) + ", " //
                + "coddepuracionestadomotivo = " + Motor.CrearParam(_dc, "codDepuracionEstadoMotivo", codDepuracionEstadoMotivo) + ", " //
                + "motivootros = " + Motor.CrearParam(_dc, "motivoOtros", motivoOtros) + ", " //
                + "codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + ", " //
                + "coddepuracionestadoori = " + Motor.CrearParam(_dc, "codDepuracionEstadoOri", codDepuracionEstadoEmp) + ", " //
                + "observacionrector = " + Motor.CrearParam(_dc, "observacionRector", observacionRector) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Replaces one edited Familiar entry. It deletes the column rows stored under
        /// consecutivoAnterior, then inserts the given columns under consecutivoNuevo, so one call
        /// can renumber the entry; equal values rewrite it in place. The before image is taken for
        /// the old number and the after image for the new one. Each dictionary also needs a
        /// ConsecutivoRef key.
        /// </summary>
        public void EditarFamiliarColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivoAnterior, decimal consecutivoNuevo, List<Dictionary<string, object>> columnas)
        {
            SeleccionarFamiliarColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivoAnterior);
            string jsonAnterior = Motor.Auditoria.SerializarJson(FamiliarColumnaDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "DELETE FROM FamiliarColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivoAnterior);
            Motor.EjecutarNoQuery(_dc);
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO FamiliarColumna_TPP (coddepuracionproceso, coddependencia, codempleado, consecutivo, coddepuracioncolumna, valoractual, valorreportado, cambio, consecutivoref) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "consecutivo", consecutivoNuevo) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionColumna") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorActual") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorReportado") + ", " //
                + "    " + Motor.CrearParam(_dc, "cambio") + ", " //
                + "    " + Motor.CrearParam(_dc, "consecutivoRef") //
                + ")";
            foreach (Dictionary<string, object> columna in columnas)
            {
                // For the ContactoEmergencia column, the value of that column is set to "N" on
                // every Familiar entry of the employee in this process and dependency, and only
                // then is this row inserted. The new row therefore keeps its own value while the
                // others are reset. The reset runs on _dc2 so the INSERT prepared in _dc stays
                // intact. The code is compared after converting the key's value through its string
                // form.
                if (Convert.ToInt32(columna["CodDepuracionColumna"].ToString()) == (Int32)enumDepuracionColumna.ContactoEmergencia)
                {
                    ActualizarFamiliarContactoEmergencia(codDepuracionProceso, columna["CodDepuracionColumna"].ToString(), codDependencia, codEmpleado,"N");
                }
                Motor.ValorParam(_dc, "codDepuracionColumna", columna["CodDepuracionColumna"]);
                Motor.ValorParam(_dc, "valorActual", columna["ValorActual"]);
                Motor.ValorParam(_dc, "valorReportado", columna["ValorReportado"]);
                Motor.ValorParam(_dc, "cambio", columna["Cambio"]);
                Motor.ValorParam(_dc, "consecutivoRef", columna["ConsecutivoRef"]);
                Motor.EjecutarNoQuery(_dc);
            }
            SeleccionarFamiliarColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivoNuevo);
            string jsonNuevo = Motor.Auditoria.SerializarJson(FamiliarColumnaDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "FamiliarColumna", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Writes Estado, or an empty string when it is null, into valorreportado of every
        /// FamiliarColumna_TPP row with the given column, process, employee and dependency,
        /// whatever its consecutivo. It runs on _dc2 and writes no audit entry.
        /// </summary>
        public void ActualizarFamiliarContactoEmergencia(string codDepuracionProceso, string codDepuracionColumna, string codDependencia, decimal codEmpleado,string Estado)
        {
            _dc2.Parameters.Clear();
            _dc2.CommandText = "UPDATE FAMILIARCOLUMNA_TPP SET valorreportado = " + Motor.CrearParam(_dc2, "estado", Estado ?? String.Empty) + " " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc2, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc2, "codEmpleado", codEmpleado) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc2, "codDependencia", codDependencia) + " " //
                + "AND coddepuracioncolumna = " + Motor.CrearParam(_dc2, "codDepuracinColumna",codDepuracionColumna);
            Motor.EjecutarNoQuery(_dc2);
        }

        /// <summary>
        /// Uses the same delete-then-insert renumbering as EditarFamiliarColumna, with no special
        /// column. Each dictionary must also carry NumVinculacionRef and VinculacionDetRef, which
        /// link the entry to the stored VinculacionDet_TPP line. CargarFiltroVinculacionDetHistoria
        /// uses those references to hide that line.
        /// </summary>
        public void EditarVinculacionDetColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivoAnterior, decimal consecutivoNuevo, List<Dictionary<string, object>> columnas)
        {
            SeleccionarVinculacionDetColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivoAnterior);
            string jsonAnterior = Motor.Auditoria.SerializarJson(VinculacionDetColumnaDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "DELETE FROM VinculacionDetColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivoAnterior);
            Motor.EjecutarNoQuery(_dc);
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO VinculacionDetColumna_TPP (coddepuracionproceso, coddependencia, codempleado, consecutivo, coddepuracioncolumna, valoractual, valorreportado, cambio, numvinculacionref, vinculaciondetref) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "consecutivo", consecutivoNuevo) + ", " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionColumna") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorActual") + ", " //
                + "    " + Motor.CrearParam(_dc, "valorReportado") + ", " //
                + "    " + Motor.CrearParam(_dc, "cambio") + ", " //
                + "    " + Motor.CrearParam(_dc, "numVinculacionRef") + ", " //
                + "    " + Motor.CrearParam(_dc, "vinculacionDetRef") //
                + ")";
            foreach (Dictionary<string, object> columna in columnas)
            {
                Motor.ValorParam(_dc, "codDepuracionColumna", columna["CodDepuracionColumna"]);
                Motor.ValorParam(_dc, "valorActual", columna["ValorActual"]);
                Motor.ValorParam(_dc, "valorReportado", columna["ValorReportado"]);
                Motor.ValorParam(_dc, "cambio", columna["Cambio"]);
                Motor.ValorParam(_dc, "numVinculacionRef", columna["NumVinculacionRef"]);
                Motor.ValorParam(_dc, "vinculacionDetRef", columna["VinculacionDetRef"]);
                Motor.EjecutarNoQuery(_dc);
            }
            SeleccionarVinculacionDetColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivoNuevo);
            string jsonNuevo = Motor.Auditoria.SerializarJson(VinculacionDetColumnaDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "VinculacionDetColumna", "U", jsonNuevo, jsonAnterior);
        }

        /// <summary>
        /// Deletes all column rows of one edited Familiar entry and sends only the before image to
        /// the audit trail, under marker "D". Once the entry is gone, the stored Familiar_TPP row
        /// it pointed to through consecutivoref shows again in CargarFiltroFamiliar, unless another
        /// edited entry shares that consecutivoref.
        /// </summary>
        public void EliminarFamiliarColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivo)
        {
            SeleccionarFamiliarColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivo);
            string jsonAnterior = Motor.Auditoria.SerializarJson(FamiliarColumnaDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "DELETE FROM FamiliarColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo);
            Motor.EjecutarNoQuery(_dc);
            Motor.Auditoria.Pista(codEmpleado, "PP", "FamiliarColumna", "D", jsonAnterior);
        }
        /// <summary>
        /// Returns the active catalogue columns flagged mostrarennuevo, ordered by orden then
        /// etiqueta. The two NULL columns fill positions 9 and 10, which ColumnasALista reads as
        /// ValorActual and ValorReportado, so both come back empty.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasNuevo()
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT coddepuracioncolumna, objeto, columna, etiqueta, control, controltabla, controlcolumnaid, controlcolumnadescripcion, esobligatoria, NULL, NULL " //
                + "FROM DepuracionColumna_TPP " //
                + "WHERE activo = 1 " //
                + "AND mostrarennuevo = 1 " //
                + "ORDER BY orden, etiqueta";
            return ColumnasALista(_dc);
        }

        /// <summary>
        /// Driven by the employee's saved DepuracionEmpleadoColumna_TPP rows for the process, so it
        /// returns only columns already stored, with their current and reported values. The
        /// dependency is not part of the filter.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasNuevoExistente(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, dec.valoractual, dec.valorreportado "
                + "FROM DepuracionEmpleadoColumna_TPP dec "
                + "INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna "
                + "WHERE dec.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                + "AND dec.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                + "AND dc.activo = 1 "
                + "AND dc.mostrarennuevo = 1 "
                + "ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }
        /// <summary>
        /// Returns the active columns assigned to the process in DepuracionProcesoColumna_TPP, with
        /// empty values.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasValidar(string codDepuracionProceso)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, NULL, NULL "
                + "FROM DepuracionProcesoColumna_TPP dpc "
                + "INNER JOIN DepuracionColumna_TPP dc ON dpc.coddepuracioncolumna = dc.coddepuracioncolumna "
                + "WHERE dpc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                + "AND dc.activo = 1";
            // Configuration entry 6553 is read with "N" as the second argument. Only the exact,
            // case-sensitive value "S" narrows the list to columns whose name contains
            // DEPENDENCIA. The ORDER BY is appended afterwards so that it stays last either way.
            if (Motor.LeerConfiguracion(6553, "N").Equals("S"))
                _dc.CommandText += $@"   and dc.columna like'%DEPENDENCIA%' ";
            _dc.CommandText+=" ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }

        public List<Dictionary<string, object>> ObtenerColumnasValidarExistente(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, dec.valoractual, dec.valorreportado "
                + "FROM DepuracionEmpleadoColumna_TPP dec "
                + "INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna "
                + "WHERE dec.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                + "AND dec.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                + "AND dc.activo = 1 "
                + "ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }
        /// <summary>
        /// Returns the active catalogue columns of one objeto, with empty values. The argument goes
        /// through ToUpperInvariant and is compared with the upper-cased column, so "familiar" and
        /// "FAMILIAR" find the same rows. A null objeto throws before any query runs.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasXObjeto(string objeto)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, NULL, NULL "
                + "FROM DepuracionColumna_TPP dc "
                + "WHERE " + Motor.Sql.Upper("dc.objeto") + " = " + Motor.CrearParam(_dc, "objeto", objeto.ToUpperInvariant()) + " "
                + "AND dc.activo = 1 "
                + "ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }

        /// <summary>
        /// Returns the catalogue definition and stored values of every column row of one edited
        /// Familiar entry, found by process, employee and consecutivo. Inactive columns are
        /// skipped.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasFamiliarEditado(string codDepuracionProceso, decimal codEmpleado, decimal consecutivo)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, fc.valoractual, fc.valorreportado "
                + "FROM FamiliarColumna_TPP fc "
                + "INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna "
                + "WHERE fc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                + "AND fc.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                + "AND fc.consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo) + " "
                + "AND dc.activo = 1 "
                + "ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }
        /// <summary>
        /// Same as the Familiar version, for the column rows of one edited VinculacionDet entry.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerColumnasVinculacionDetHistoriaEditado(string codDepuracionProceso, decimal codEmpleado, decimal consecutivo)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT dc.coddepuracioncolumna, dc.objeto, dc.columna, dc.etiqueta, dc.control, dc.controltabla, dc.controlcolumnaid, dc.controlcolumnadescripcion, dc.esobligatoria, vc.valoractual, vc.valorreportado "
                + "FROM VinculacionDetColumna_TPP vc "
                + "INNER JOIN DepuracionColumna_TPP dc ON vc.coddepuracioncolumna = dc.coddepuracioncolumna "
                + "WHERE vc.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " "
                + "AND vc.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " "
                + "AND vc.consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo) + " "
                + "AND dc.activo = 1 "
                + "ORDER BY dc.orden, dc.etiqueta";
            return ColumnasALista(_dc);
        }
        /// <summary>
        /// Turns each row of an Obtener*Columnas query into a dictionary by position. Position 0 is
        /// a decimal code, 1 to 4 are required strings, 5 to 7 are optional strings, 8 is decimal
        /// EsObligatoria, and 9 and 10 are optional values. A null or mistyped required field makes
        /// its typed getter throw. Null optional fields become String.Empty, so callers cannot tell
        /// null from empty.
        /// </summary>
        private List<Dictionary<string, object>> ColumnasALista(IDbCommand command)
        {
            try
            {
                // The connection is opened here and closed in finally even when reading throws.
                // Opening an already open connection throws in ADO.NET, so it must be closed on
                // entry, and the command must belong to _cnBD.
                _cnBD.Open();
                List<Dictionary<string, object>> lista = new List<Dictionary<string, object>>();
                using (IDataReader reader = Motor.CrearDataReader(command))
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("CodDepuracionColumna", reader.GetDecimal(0));
                        dict.Add("Objeto", reader.GetString(1));
                        dict.Add("Columna", reader.GetString(2));
                        dict.Add("Etiqueta", reader.GetString(3));
                        dict.Add("Control", reader.GetString(4));
                        if (!reader.IsDBNull(5))
                            dict.Add("ControlTabla", reader.GetString(5));
                        else
                            dict.Add("ControlTabla", String.Empty);
                        if (!reader.IsDBNull(6))
                            dict.Add("ControlColumnaID", reader.GetString(6));
                        else
                            dict.Add("ControlColumnaID", String.Empty);
                        if (!reader.IsDBNull(7))
                            dict.Add("ControlColumnaDescripcion", reader.GetString(7));
                        else
                            dict.Add("ControlColumnaDescripcion", String.Empty);
                        dict.Add("EsObligatoria", reader.GetDecimal(8));
                        // Positions 9 and 10 are read as strings, so ValorActual and
                        // ValorReportado always hold text in the dictionary.
                        if (!reader.IsDBNull(9))
                            dict.Add("ValorActual", reader.GetString(9));
                        else
                            dict.Add("ValorActual", String.Empty);
                        if (!reader.IsDBNull(10))
                            dict.Add("ValorReportado", reader.GetString(10));
                        else
                            dict.Add("ValorReportado", String.Empty);
                        lista.Add(dict);
                    }
                }
                return lista;
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
        }
        /// <summary>
        /// Returns the employee's Empleado_TPP row as upper-cased column names mapped to text.
        /// ValoresALista builds it while this method holds the connection open, and no row gives an
        /// empty dictionary. The three methods below do the same for Vinculacion_TPP,
        /// VinculacionDet_TPP and Familiar_TPP.
        /// </summary>
        public Dictionary<string, string> ObtenerValoresEmpleado(decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT * FROM Empleado_TPP WHERE codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            try
            {
                _cnBD.Open();
                return ValoresALista(_dc);
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
        }
        public Dictionary<string, string> ObtenerValoresVinculacion(decimal numVinculacion)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT * FROM Vinculacion_TPP WHERE numvinculacion = " + Motor.CrearParam(_dc, "numVinculacion", numVinculacion);
            try
            {
                _cnBD.Open();
                return ValoresALista(_dc);
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
        }
        public Dictionary<string, string> ObtenerValoresVinculacionDet(decimal numVinculacion, decimal vinculacionDet)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT * FROM VinculacionDet_TPP WHERE numvinculacion = " + Motor.CrearParam(_dc, "numVinculacion", numVinculacion) + " AND vinculaciondet = " + Motor.CrearParam(_dc, "vinculacionDet", vinculacionDet);
            try
            {
                _cnBD.Open();
                return ValoresALista(_dc);
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
        }
        public Dictionary<string, string> ObtenerValoresFamiliar(decimal codEmpleado, decimal consecutivo)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT * FROM Familiar_TPP WHERE codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " AND consecutivo = " + Motor.CrearParam(_dc, "consecutivo", consecutivo);
            try
            {
                _cnBD.Open();
                return ValoresALista(_dc);
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
        }
        /// <summary>
        /// Reads at most one row; when several match, only the first is kept. Names are upper-cased
        /// with ToUpperInvariant, so lookups need upper-case keys, and two columns differing only
        /// by case would throw on Add. The caller must have opened the connection.
        /// </summary>
        private Dictionary<string, string> ValoresALista(IDbCommand command)
        {
            Dictionary<string, string> lista = new Dictionary<string, string>();
            using (IDataReader reader = Motor.CrearDataReader(command))
            {
                if (reader.Read())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        lista.Add(reader.GetName(i).ToUpperInvariant(), ObtenerValor(reader, i));
                }
            }
            return lista;
        }
        /// <summary>
        /// Converts one field to text, trying it as a date first. A date comes out as a four-digit
        /// year, two-digit month and two-digit day with no separators. When GetDateTime throws, as
        /// it does for a non-date column, the catch falls back to GetValue and ToString, which
        /// gives an empty string for DBNull.
        /// </summary>
        private string ObtenerValor(IDataReader reader, int i)
        {
            try
            {
                DateTime fecha = reader.GetDateTime(i);
                return fecha.ToString("yyyyMMdd");
            }
            catch
            {
                return reader.GetValue(i).ToString();
            }
        }
        /// <summary>
        /// Sets codestadoempfinal and observacioninconsistencias, and also the state unless
        /// codDepuracionEstadoEmp is -1. Example: passing 3 appends ", coddepuracionestadoemp =
        /// ..." to the SET, while the default -1 leaves the state as it is. Only the new image is
        /// passed to the audit call, under marker "U".
        /// </summary>
        public void ActualizarRevision(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal codEstadoEmpFinal, object observacionInconsistencias, decimal codDepuracionEstadoEmp = -1)
        {
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonAnterior = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE DepuracionEmpleado_TPP " //
                + "SET codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + ", " //
                + "observacioninconsistencias = " + Motor.CrearParam(_dc, "observacionInconsistencias", observacionInconsistencias);
            if (codDepuracionEstadoEmp != -1)
            {
                _dc.CommandText += ", coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp);
            }
            _dc.CommandText += " WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            Motor.EjecutarNoQuery(_dc);
            Seleccionar(codDepuracionProceso, codDependencia, codEmpleado, true);
            string jsonNuevo = Motor.Auditoria.SerializarJson(DepuracionEmpleadoDataTable);
            Motor.Auditoria.Pista(codEmpleado, "PP", "DepuracionEmpleado", "U", jsonNuevo);
        }
        /// <summary>
        /// Returns the step codes configured for the process, ordered by each step's orden, or an
        /// empty list when none are configured. It opens and closes the connection itself, as
        /// ColumnasALista does.
        /// </summary>
        public List<decimal> ObtenerPasosValidacion(string codDepuracionProceso)
        {
            List<decimal> lista = new List<decimal>();
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT ppv.codpasovalidacion FROM ProcesoPasoValidacion_TPP ppv " //
                + "INNER JOIN PasoValidacion_TPP pv ON ppv.codpasovalidacion = pv.codpasovalidacion " //
                + "WHERE ppv.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " ORDER BY pv.orden";
            try
            {
                _cnBD.Open();
                using (IDataReader reader = Motor.CrearDataReader(_dc))
                {
                    while (reader.Read())
                        lista.Add(reader.GetDecimal(0));
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
            return lista;
        }
        /// <summary>
        /// Returns the steps recorded for the employee in the process, ordered by orden, each with
        /// its name, text, order and ejecutado flag. pasovalidacion and texto are read with
        /// GetString and orden and ejecutado with GetDecimal, none of them checked for null, so
        /// those columns must be non-null.
        /// </summary>
        public List<Dictionary<string, object>> ObtenerEmpleadoPasosValidacion(string codDepuracionProceso, decimal codEmpleado)
        {
            List<Dictionary<string, object>> lista = new List<Dictionary<string, object>>();
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT pv.codpasovalidacion, pv.pasovalidacion, pv.texto, pv.orden, epv.ejecutado FROM PasoValidacion_TPP pv " //
                + "INNER JOIN EmpleadoPasoValidacion_TPP epv ON pv.codpasovalidacion = epv.codpasovalidacion " //
                + "WHERE epv.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND epv.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "ORDER BY pv.orden";
            try
            {
                _cnBD.Open();
                using (IDataReader reader = Motor.CrearDataReader(_dc))
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("CodPasoValidacion", reader.GetDecimal(0));
                        dict.Add("PasoValidacion", reader.GetString(1));
                        dict.Add("Texto", reader.GetString(2));
                        dict.Add("Orden", reader.GetDecimal(3));
                        dict.Add("Ejecutado", reader.GetDecimal(4));
                        lista.Add(dict);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _cnBD.Close();
            }
            return lista;
        }
        /// <summary>
        /// True when at least one step row exists for the process and employee. A found row yields
        /// 1, and 0 is passed as LeerEscalar's second argument. The result goes through
        /// Convert.ToInt32 and Convert.ToBoolean, where 1 gives true and 0 gives false. The other
        /// Existe and Es methods follow the same pattern.
        /// </summary>
        public bool ExisteEmpleadoPasoValidacion(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT 1 FROM EmpleadoPasoValidacion_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }
        /// <summary>
        /// Inserts one step row per code, reusing one prepared INSERT whose codPasoValidacion
        /// parameter gets a new value on each turn. ejecutado is not written here. A code listed
        /// twice is inserted twice, and an empty list inserts nothing.
        /// </summary>
        public void InsertarEmpleadoPasoValidacion(string codDepuracionProceso, decimal codEmpleado, List<decimal> pasosValidacion)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO EmpleadoPasoValidacion_TPP (coddepuracionproceso, codempleado, codpasovalidacion) " //
                + "VALUES ( " //
                + "    " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " //
                + "    " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + ", " //
                + "    " + Motor.CrearParam(_dc, "codPasoValidacion") + " " //
                + ")";
            foreach (decimal codPasoValidacion in pasosValidacion)
            {
                Motor.ValorParam(_dc, "codPasoValidacion", codPasoValidacion);
                Motor.EjecutarNoQuery(_dc);
            }
        }
        /// <summary>
        /// Marks one step as executed by setting ejecutado to 1. If the employee has no row for
        /// that step, the UPDATE changes nothing and raises no error.
        /// </summary>
        public void ActualizarEmpleadoPasoValidacion(string codDepuracionProceso, decimal codEmpleado, decimal codPasoValidacion)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE EmpleadoPasoValidacion_TPP SET ejecutado = 1 " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND codpasovalidacion = " + Motor.CrearParam(_dc, "codPasoValidacion", codPasoValidacion);
            Motor.EjecutarNoQuery(_dc);
        }
        /// <summary>
        /// True when any of the employee's steps other than codPasoValidacionFinal still has
        /// ejecutado = 0. Example: steps 1, 2 and 3 with 3 as final and step 2 still at 0 gives
        /// true; when only step 3 is pending the answer is false.
        /// </summary>
        public bool ExistePasoValidacionPendiente(string codDepuracionProceso, decimal codEmpleado, decimal codPasoValidacionFinal)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT 1 FROM EmpleadoPasoValidacion_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND codpasovalidacion <> " + Motor.CrearParam(_dc, "codPasoValidacionFinal", codPasoValidacionFinal) + " " //
                + "AND ejecutado = 0";
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }
        /// <summary>
        /// True when the employee's DepuracionEmpleadoColumna_TPP or FamiliarColumna_TPP rows for
        /// the process include one with cambio = 1. UNION collapses the matches into a single 1,
        /// and the second SELECT reuses both parameters by name.
        /// </summary>
        public bool EsProcesoValidacionConCambios(string codDepuracionProceso, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT 1 FROM DepuracionEmpleadoColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado) + " " //
                + "AND cambio = 1 " //
                + "UNION " //
                + "SELECT 1 FROM FamiliarColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.NombreParam("codDepuracionProceso") + " " //
                + "AND codempleado = " + Motor.NombreParam("codEmpleado") + " " //
                + "AND cambio = 1";
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }
        /// <summary>
        /// True when the step is configured for the process in ProcesoPasoValidacion_TPP.
        /// </summary>
        public bool ExistePasoValidacion(string codDepuracionProceso, decimal codPasoValidacion)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT 1 FROM ProcesoPasoValidacion_TPP ppv " //
                + "WHERE ppv.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND ppv.codpasovalidacion = " + Motor.CrearParam(_dc, "codPasoValidacion", codPasoValidacion);
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }

        /// <summary>
        /// String.Empty is passed as LeerEscalar's second argument, and the result is turned into
        /// text with ToString.
        /// </summary>
        public string ObtenerParentesco(decimal codParentesco)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT parentesco FROM Parentesco_TPP WHERE codparentesco = " + Motor.CrearParam(_dc, "codParentesco", codParentesco);
            return Motor.LeerEscalar(_dc, String.Empty).ToString();
        }

        /// <summary>
        /// Returns the highest consecutivo among the employee's FamiliarColumna_TPP rows for the
        /// process and dependency, with 0 passed as LeerEscalar's second argument. The next method
        /// does the same for VinculacionDetColumna_TPP.
        /// </summary>
        public decimal ObtenerMaxConsecutivoFamiliarColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT MAX(consecutivo) FROM FamiliarColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            return Convert.ToDecimal(Motor.LeerEscalar(_dc, 0));
        }

        public decimal ObtenerMaxConsecutivoVinculacionDetColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT MAX(consecutivo) FROM VinculacionDetColumna_TPP " //
                + "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " " //
                + "AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " //
                + "AND codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
            return Convert.ToDecimal(Motor.LeerEscalar(_dc, 0));
        }
        /// <summary>
        /// When called with disposing true, releases the connection, the main command and the
        /// dataset. In both cases it then clears those fields, so any method that uses _dc or _ds
        /// afterwards fails with NullReferenceException. Base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cnBD.Dispose();
                _dc.Dispose();
                _ds.Dispose();
            }
            _cnBD = null;
            _dc = null;
            _ds = null;
            base.Dispose(disposing);
        }
    }
}
