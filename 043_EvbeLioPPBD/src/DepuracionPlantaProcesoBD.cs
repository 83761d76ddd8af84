/*
 * Reads, inserts, updates and deletes depuración processes in DepuracionProceso_TPP together with
 * their selected columns and validation steps. It also seeds employee and dependency rows from the
 * employment records current at a cutoff date, and loads the data later used to update employees.
 * Every command is built on the one connection created in the constructor. The command _dc is
 * reused by most methods and is also the select command of the adapter _da, so each method
 * rewrites its text and clears its parameters before use. Insertar, Actualizar, ActualizarEstado
 * and Eliminar reload the process row around their change so that audit entries carry JSON
 * snapshots. Results reach callers either as dataset tables exposed by the properties or as lists
 * and dictionaries filled from readers that open and close the connection themselves.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Linq;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase que provee la capa de datos para la depuración que se le realiza a la Planta de Procesos.
    /// </summary>
    public class DepuracionPlantaProcesoBD : BaseBD
    {
        /// <summary>
        /// The only connection this instance creates; the three field commands, the adapter and the
        /// per-call commands are all built on it, and the reader-based methods open and close it
        /// around their reads.
        /// </summary>
        private IDbConnection _cnBD = null;
        /// <summary>
        /// Reused by most methods. It is also the select command handed to _da in the constructor,
        /// so whatever text it holds when Motor.CargarDatos runs is the query that fills the
        /// dataset.
        /// </summary>
        private IDbCommand _dc = null;
        /// <summary>
        /// Kept apart from _dc so that EditarColumnas can prepare its INSERT once and change only
        /// the column value inside the loop.
        /// </summary>
        private IDbCommand _dcColumna = null;
        /// <summary>
        /// Carries every DELETE statement; each use clears its parameters first because the same
        /// parameter name is created again.
        /// </summary>
        private IDbCommand _dcDel = null;
        /// <summary>
        /// Has no command of its own beyond _dc, so loading any table means setting _dc's text and
        /// parameters first.
        /// </summary>
        private IDbDataAdapter _da = null;
        /// <summary>
        /// Holds the tables exposed by the properties below, plus ProcesoPasoValidacion_TPP, which
        /// EditarPasos reads by name.
        /// </summary>
        private DepuracionPlantaProcesoDs _ds = null;

        /// <summary>
        /// Both values are copied from the constructor arguments, which default to false and -1.
        /// </summary>
        private bool _esHumanoEL { get; set; }
        private decimal _usuario { get; set; }
        /// <summary>
        /// Each property looks its table up by name on every access and returns whatever the last
        /// load into that table left there. After Dispose sets _ds to null, reading them throws
        /// NullReferenceException.
        /// </summary>
        public DataTable DepuracionProcesoDataTable { get { return _ds.Tables["DepuracionProceso_TPP"]; } }
        public DataTable DepuracionProcesoColumnaDataTable { get { return _ds.Tables["DepuracionProcesoColumna_TPP"]; } }
        public DataTable ActualizacionEmpleadosDataTable { get { return _ds.Tables["ActualizacionEmpleados"]; } }
        public DataTable ActualizacionMasivaDataTable { get { return _ds.Tables["ActualizacionMasiva"]; } }

        /// <summary>
        /// Inicializa una nueva instancia de la clase
        /// </summary>
        /// <param name="MotorBD">Motor que proveerá el acceso a la información de la base de datos</param>
        /// <param name="esHumanoEL">Indicador de si la aplicación es EL</param>
        /// <param name="usuario">Usuario que hace uso de la aplicación</param>
        public DepuracionPlantaProcesoBD(Motor MotorBD, bool esHumanoEL = false, decimal usuario = -1) : base(MotorBD)
        {
            // The connection must exist first, because each command and, through _dc, the adapter
            // are bound to it.
            _cnBD = Motor.CrearConnection();
            _dc = Motor.CrearCommand(_cnBD);
            _dcColumna = Motor.CrearCommand(_cnBD);
            _dcDel = Motor.CrearCommand(_cnBD);
            // The adapter wraps _dc itself, not a copy, so later changes to _dc's text are what
            // the adapter runs.
            _da = Motor.CrearDataAdapter(_dc);

            // The dataset starts empty; its tables are filled only when a Seleccionar or Cargar
            // method runs.
            _ds = new DepuracionPlantaProcesoDs();

            _esHumanoEL = esHumanoEL;
            _usuario = usuario;
        }

        /// <summary>
        /// Carga la información referente a los procesos de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        public void Seleccionar(string codDepuracionProceso)
        {
            // _dc is shared, so parameters left by an earlier call would otherwise stay attached
            // next to the new one.
            _dc.Parameters.Clear();

            // The text returned by Motor.CrearParam is spliced in as the placeholder, while the
            // value itself travels as a command parameter.
            _dc.CommandText = "SELECT coddepuracionproceso, depuracionproceso, fechacorte, fechainicio, fechareporte, fecharevision, fechacierre, ";
            _dc.CommandText += "codtipoproceso, correos, esrestrictivo, mensajeinicial, mensajerestriccion, coddepuracionestado ";
            _dc.CommandText += "FROM DepuracionProceso_TPP ";
            _dc.CommandText += "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
            // Runs _dc through _da and fills the DepuracionProceso_TPP table of _ds, which
            // DepuracionProcesoDataTable exposes.
            Motor.CargarDatos(_ds, _da, "DepuracionProceso_TPP");

            // The loaded rows are serialized to JSON and recorded with action "S". The bool
            // overload and SeleccionarSimple run the same query without this entry.
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);
            Motor.Auditoria.Pista("PP", "DepuracionProceso", "S", auditoria);
        }

        /// <summary>
        /// Carga la información referente a los procesos de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        public void Seleccionar(string codDepuracionProceso, bool auditoriaConsulta)
        {
            // The query is skipped only when the provider is EnumProveedorBD.Oledb and a
            // transaction is active; for any other provider, or for Oledb outside a transaction,
            // it runs. When it is skipped, DepuracionProcesoDataTable keeps what it held before.
            // That table is what Insertar, Actualizar, Eliminar and ActualizarEstado serialize
            // right after calling this overload.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Oledb ||
                      (Motor.Certificado.ProveedorBD == EnumProveedorBD.Oledb && !Motor.TransaccionActiva))
            {
                _dc.Parameters.Clear();

                _dc.CommandText = "SELECT coddepuracionproceso, depuracionproceso, fechacorte, fechainicio, fechareporte, fecharevision, fechacierre, ";
                _dc.CommandText += "codtipoproceso, correos, esrestrictivo, mensajeinicial, mensajerestriccion, coddepuracionestado ";
                _dc.CommandText += "FROM DepuracionProceso_TPP ";
                _dc.CommandText += "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
                // No audit entry is written here; the callers serialize the table themselves.
                Motor.CargarDatos(_ds, _da, "DepuracionProceso_TPP");

            }
        }

        /// <summary>
        /// Carga la información referente a los procesos de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        public void SeleccionarSimple(string codDepuracionProceso)
        {
            // Same query as Seleccionar(string), but with neither the provider check nor an audit
            // entry.
            _dc.Parameters.Clear();

            _dc.CommandText = "SELECT coddepuracionproceso, depuracionproceso, fechacorte, fechainicio, fechareporte, fecharevision, fechacierre, ";
            _dc.CommandText += "codtipoproceso, correos, esrestrictivo, mensajeinicial, mensajerestriccion, coddepuracionestado ";
            _dc.CommandText += "FROM DepuracionProceso_TPP ";
            _dc.CommandText += "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
            // Loads into the same table as both Seleccionar overloads, so the three share
            // DepuracionProcesoDataTable.
            Motor.CargarDatos(_ds, _da, "DepuracionProceso_TPP");
        }

        /// <summary>
        /// Carga la información de las columnas a validar de los procesos de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        public void SeleccionarColumnas(string codDepuracionProceso)
        {

            // Uses the same provider and transaction condition as Seleccionar(string, bool). When
            // skipped, the columns table keeps its previous rows, and EditarColumnas then
            // serializes those rows.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Oledb ||
               (Motor.Certificado.ProveedorBD == EnumProveedorBD.Oledb && !Motor.TransaccionActiva))
            {

                _dc.Parameters.Clear();

                _dc.CommandText = "SELECT coddepuracionproceso, coddepuracioncolumna ";
                _dc.CommandText += "FROM DepuracionProcesoColumna_TPP ";
                _dc.CommandText += "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
                // Fills DepuracionProcesoColumna_TPP, which EditarColumnas audits right after
                // calling this method.
                Motor.CargarDatos(_ds, _da, "DepuracionProcesoColumna_TPP");
            }
        }

        /// <summary>
        /// Carga la información de los pasos de validación de los procesos
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        public void SeleccionarPasos(string codDepuracionProceso)
        {
            // Uses the same Oledb and transaction condition as the other gated loads.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Oledb ||
               (Motor.Certificado.ProveedorBD == EnumProveedorBD.Oledb && !Motor.TransaccionActiva))
            {

                _dc.Parameters.Clear();

                _dc.CommandText = "SELECT coddepuracionproceso, codpasovalidacion ";
                _dc.CommandText += "FROM ProcesoPasoValidacion_TPP ";
                _dc.CommandText += "WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
                // Loaded under the table name ProcesoPasoValidacion_TPP, which has no property of
                // its own.
                Motor.CargarDatos(_ds, _da, "ProcesoPasoValidacion_TPP");

            }
        }

        /// <summary>
        /// Carga el comando de filtrar para el manejo de páginas
        /// </summary>
        /// <param name="codDepuracionProceso">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <param name="depuracionProceso">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <param name="fechaCorte">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <param name="fechaInicio">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <param name="codDepuracionEstado">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <param name="codTipoProceso">Con información acerca de la depuración de la Planta de Proceso</param>
        /// <returns>Comando que contiene el filtro de una página</returns>
        public IDbCommand CargarFiltro(object codDepuracionProceso, object depuracionProceso, object fechaCorte, object fechaInicio, object codDepuracionEstado, object codTipoProceso)
        {
            // This local hides the _dc field, so the filter is built on a fresh command and the
            // shared command's text and parameters stay untouched.
            IDbCommand _dc;

            // The new command is tied to the shared connection and is returned to the caller,
            // which then owns it.
            _dc = Motor.CrearCommand(_cnBD);
            {
                // An argument is skipped only when it equals DBNull.Value. A C# null is not
                // DBNull.Value, so it enters the branch, where ToString() throws. Each included
                // condition starts with " AND ": a code and a state give " AND
                // coddepuracionproceso = <p1> AND coddepuracionestado = <p2>". With every argument
                // DBNull.Value, no condition is added.
                if (codDepuracionProceso != DBNull.Value)
                    _dc.CommandText += " AND coddepuracionproceso = " + Motor.CrearParam(_dc, "coddepuracionproceso", codDepuracionProceso.ToString());
                // The name condition is text built by Motor.Sql.DividirParaLike over the
                // depuracionproceso column, not a parameter.
                if (depuracionProceso != DBNull.Value)
                    _dc.CommandText += " AND " + Motor.Sql.DividirParaLike(depuracionProceso.ToString(), "depuracionproceso");
                // The explicit DateTime cast unboxes the argument, so it must be a boxed DateTime
                // or the cast throws InvalidCastException. Motor.Sql.Fecha writes the date into
                // the SQL text instead of a parameter.
                if (fechaCorte != DBNull.Value)
                    _dc.CommandText += " AND fechacorte = " + Motor.Sql.Fecha((DateTime)fechaCorte);
                if (fechaInicio != DBNull.Value)
                    _dc.CommandText += " AND fechainicio = " + Motor.Sql.Fecha((DateTime)fechaInicio);
                // The state is passed as the original object, while both codes are converted with
                // ToString() first.
                if (codDepuracionEstado != DBNull.Value)
                    _dc.CommandText += " AND coddepuracionestado = " + Motor.CrearParam(_dc, "coddepuracionestado", codDepuracionEstado);
                if (codTipoProceso != DBNull.Value)
                    _dc.CommandText += " AND codtipoproceso = " + Motor.CrearParam(_dc, "codtipoproceso", codTipoProceso.ToString());
            }

            // The returned command keeps the parameters created above, so its text and parameters
            // have to be used together.
            return _dc;
        }

        /// <summary>
        /// Inserta los datos de los procesos de depuración
        /// </summary>
        public void Insertar(string codDepuracionProceso, string depuracionProceso, DateTime fechaCorte, DateTime fechaInicio, DateTime fechaReporte, DateTime fechaRevision, DateTime fechaCierre,
                             decimal codTipoProceso, object correos, string esRestrictivo, object mensajeInicial, object mensajeRestriccion, decimal codDepuracionEstado,
                             List<decimal> columnasSeleccionadas, List<decimal> pasosSeleccionados, string DepuracionProceso)
        {
            // Clearing is needed even here, because the previous call on this instance may have
            // left parameters on _dc.
            _dc.Parameters.Clear();

            // EsProcesoDependencia is filled from the last argument, DepuracionProceso, not from
            // depuracionProceso, which goes to the depuracionproceso column. EsProcesoxDependencia
            // later reads 'N' or NULL in that column as false and any other value as true.
            _dc.CommandText = "INSERT INTO DepuracionProceso_TPP (coddepuracionproceso, depuracionproceso, fechacorte, fechainicio, fechareporte, fecharevision, fechacierre, " +
                             "codtipoproceso, correos, esrestrictivo, mensajeinicial, mensajerestriccion, coddepuracionestado, EsProcesoDependencia) " +
                             "VALUES ( " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " +
                              Motor.CrearParam(_dc, "depuracionProceso", depuracionProceso) + ", " +
                              Motor.CrearParam(_dc, "fechaCorte", fechaCorte) + ", " +
                              Motor.CrearParam(_dc, "fechaInicio", fechaInicio) + ", " +
                              Motor.CrearParam(_dc, "fechaReporte", fechaReporte) + ", " +
                              Motor.CrearParam(_dc, "fechaRevision", fechaRevision) + ", " +
                              Motor.CrearParam(_dc, "fechaCierre", fechaCierre) + ", " +
                              Motor.CrearParam(_dc, "codTipoProceso", codTipoProceso) + ", " +
                              Motor.CrearParam(_dc, "correos", correos) + ", " +
                              Motor.CrearParam(_dc, "esRestrictivo", esRestrictivo) + ", " +
                              Motor.CrearParam(_dc, "mensajeInicial", mensajeInicial) + ", " +
                              Motor.CrearParam(_dc, "mensajeRestriccion", mensajeRestriccion) + ", " +
                              Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) + ", " +
                              Motor.CrearParam(_dc, "EsProcesoDependencia", DepuracionProceso) +
                              ")";

            // The process row is written before its child rows are replaced.
            Motor.EjecutarNoQuery(_dc);

            // EditarColumnas uses _dcColumna and _dcDel, but EditarPasos overwrites _dc, so the
            // INSERT text above is gone after these two calls. Each call also writes its own audit
            // entry.
            EditarColumnas(codDepuracionProceso, columnasSeleccionadas);
            EditarPasos(codDepuracionProceso, pasosSeleccionados);

            // The row is reloaded after the insert so that the audit holds it as stored. Under
            // Oledb with an active transaction the reload is skipped.
            Seleccionar(codDepuracionProceso, true);

            // The snapshot is recorded with action "I" and no previous image.
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);
            Motor.Auditoria.Pista("PP", "DepuracionProceso", "I", auditoria);
        }

        /// <summary>
        /// Actualiza los datos de una depuración
        /// </summary>
        public void Actualizar(string codDepuracionProceso, string depuracionProceso, DateTime fechaCorte, DateTime fechaInicio, DateTime fechaReporte, DateTime fechaRevision, DateTime fechaCierre,
                             decimal codTipoProceso, object correos, string esRestrictivo, object mensajeInicial, object mensajeRestriccion, decimal codDepuracionEstado,
                             List<decimal> columnasSeleccionadas, List<decimal> pasosSeleccionados, string DepuracionProceso)
        {

            // The before image is captured before any change. The row is reloaded and serialized
            // into auditoria, which becomes the last argument of the audit call at the end.
            Seleccionar(codDepuracionProceso, true);
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);

            // Seleccionar has just used _dc, so its parameter must be cleared before the UPDATE is
            // built.
            _dc.Parameters.Clear();

            // Every editable column is overwritten, including EsProcesoDependencia from
            // DepuracionProceso. The key appears only in the WHERE clause, so it cannot change
            // here. A code with no matching row updates nothing, and the child edits below still
            // run.
            _dc.CommandText = "UPDATE DepuracionProceso_TPP SET " +
                              "depuracionproceso = " + Motor.CrearParam(_dc, "depuracionProceso", depuracionProceso) + ", " +
                              "fechacorte = " + Motor.CrearParam(_dc, "fechaCorte", fechaCorte) + ", " +
                              "fechainicio = " + Motor.CrearParam(_dc, "fechaInicio", fechaInicio) + ", " +
                              "fechareporte = " + Motor.CrearParam(_dc, "fechaReporte", fechaReporte) + ", " +
                              "fecharevision = " + Motor.CrearParam(_dc, "fechaRevision", fechaRevision) + ", " +
                              "fechacierre = " + Motor.CrearParam(_dc, "fechaCierre", fechaCierre) + ", " +
                              "codtipoproceso = " + Motor.CrearParam(_dc, "codTipoProceso", codTipoProceso) + ", " +
                              "correos = " + Motor.CrearParam(_dc, "correos", correos) + ", " +
                              "esrestrictivo = " + Motor.CrearParam(_dc, "esRestrictivo", esRestrictivo) + ", " +
                              "mensajeinicial = " + Motor.CrearParam(_dc, "mensajeInicial", mensajeInicial) + ", " +
                              "mensajerestriccion = " + Motor.CrearParam(_dc, "mensajeRestriccion", mensajeRestriccion) + ", " +
                              "coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) + ", " + 
                              "EsProcesoDependencia = " + Motor.CrearParam(_dc, "EsProcesoDependencia", DepuracionProceso) +
                              " WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);

            // The UPDATE runs before the child edits, because EditarPasos reuses _dc and would
            // replace this text.
            Motor.EjecutarNoQuery(_dc);

            // The child sets are replaced wholesale: the lists passed become the complete set, so
            // an empty list removes every selected column or step.
            EditarColumnas(codDepuracionProceso, columnasSeleccionadas);
            EditarPasos(codDepuracionProceso, pasosSeleccionados);

            // The second reload supplies the after image for the same audit entry.
            Seleccionar(codDepuracionProceso, true);

            string auditoriaU = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);
            // Action "U" is recorded with the new image first and the old image second.
            Motor.Auditoria.Pista("PP", "DepuracionProceso", "U", auditoriaU, auditoria);
        }

        /// <summary>
        /// Eliminar las columnas del proceso para luego insertarlas
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="columnasSeleccionadas"></param>
        public void EditarColumnas(string codDepuracionProceso, List<decimal> columnasSeleccionadas)
        {
            // Delete then insert replaces the whole set. An empty columnasSeleccionadas leaves the
            // process with no columns, and a null list makes the foreach throw
            // NullReferenceException after the delete has already run.
            _dcDel.Parameters.Clear();

            _dcDel.CommandText = "DELETE FROM DepuracionProcesoColumna_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dcDel, "codDepuracionProceso", codDepuracionProceso);
            // Existing rows are removed before the INSERT is prepared, so the loop below only adds
            // rows.
            Motor.EjecutarNoQuery(_dcDel);

            _dcColumna.Parameters.Clear();

            // The INSERT is built once. The process code is fixed, and the column placeholder is
            // created without a value and filled on each pass.
            _dcColumna.CommandText = "INSERT INTO DepuracionProcesoColumna_TPP (coddepuracionproceso, coddepuracioncolumna) VALUES ( " +
                                     Motor.CrearParam(_dcColumna, "codDepuracionProceso", codDepuracionProceso) + ", " +
                                     Motor.CrearParam(_dcColumna, "codDepuracionColumna") + ")";

            // Each entry gives one INSERT: the list {5, 7} writes two rows, with column codes 5
            // and 7. A repeated code is sent twice.
            foreach (decimal codDepuracionColumna in columnasSeleccionadas)
            {
                // Motor.ValorParam sets the value of the already-created parameter, so the command
                // text stays the same across passes.
                Motor.ValorParam(_dcColumna, "codDepuracionColumna", codDepuracionColumna);
                Motor.EjecutarNoQuery(_dcColumna);
            }

            // The columns are reloaded so that the audit holds the rows as stored. Under Oledb
            // with an active transaction the reload is skipped and the previous rows are
            // serialized.
            SeleccionarColumnas(codDepuracionProceso);

            // Recorded with action "U" even when called from Insertar, since the set is always
            // replaced.
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoColumnaDataTable);
            Motor.Auditoria.Pista("PP", "DepuracionProcesoColumna", "U", auditoria);
        }

        /// <summary>
        /// Eliminar los pasos del proceso para luego insertarlos
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="pasosSeleccionados"></param>
        public void EditarPasos(string codDepuracionProceso, List<decimal> pasosSeleccionados)
        {
            // Follows the same delete-then-insert pattern as EditarColumnas, but the inserts run
            // through the shared _dc. Any text a caller left there is replaced.
            _dcDel.Parameters.Clear();

            _dcDel.CommandText = "DELETE FROM ProcesoPasoValidacion_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dcDel, "codDepuracionProceso", codDepuracionProceso);
            // With pasosSeleccionados empty, the process ends with no steps; a null list throws in
            // the foreach after this delete.
            Motor.EjecutarNoQuery(_dcDel);

            _dc.Parameters.Clear();

            // Prepared once, with the process code fixed and the step code filled on each pass.
            _dc.CommandText = "INSERT INTO ProcesoPasoValidacion_TPP (coddepuracionproceso, codpasovalidacion) VALUES ( " +
                              Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + ", " +
                              Motor.CrearParam(_dc, "codPasoValidacion") + ")";

            // One INSERT per entry, so a repeated step code is sent twice.
            foreach (decimal codPasoValidacion in pasosSeleccionados)
            {
                Motor.ValorParam(_dc, "codPasoValidacion", codPasoValidacion);
                // Each execution reuses the same text, with only codPasoValidacion changed by
                // Motor.ValorParam.
                Motor.EjecutarNoQuery(_dc);
            }

            // The reload is gated by the same Oledb and transaction condition as the other loads.
            SeleccionarPasos(codDepuracionProceso);

            // Read by name from _ds, since no property exposes this table.
            string auditoria = Motor.Auditoria.SerializarJson(_ds.Tables["ProcesoPasoValidacion_TPP"]);
            Motor.Auditoria.Pista("PP", "ProcesoPasoValidacion", "U", auditoria);
        }

        /// <summary>
        /// Elimina una depuración de la tabla DepuracionProceso_TPP
        /// </summary>
        /// <param name="codDepuracionProceso">código de la depuración</param>
        public void Eliminar(string codDepuracionProceso)
        {
            // Child rows in DepuracionProcesoColumna_TPP and ProcesoPasoValidacion_TPP are deleted
            // before the parent row. No audit entries are written for these child deletions.
            _dcDel.Parameters.Clear();

            _dcDel.CommandText = "DELETE FROM DepuracionProcesoColumna_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dcDel, "codDepuracionProceso", codDepuracionProceso);
            // Removes every selected column of the process; a code with no rows deletes nothing.
            Motor.EjecutarNoQuery(_dcDel);

            // Clearing is required because the next DELETE creates a parameter with the same name.
            _dcDel.Parameters.Clear();

            _dcDel.CommandText = "DELETE FROM ProcesoPasoValidacion_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dcDel, "codDepuracionProceso", codDepuracionProceso);
            // Removes every validation step of the process.
            Motor.EjecutarNoQuery(_dcDel);


            // The snapshot is taken after the children are gone but before the parent row is
            // deleted, because nothing would be left to serialize afterwards.
            Seleccionar(codDepuracionProceso, true);
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);

            // Seleccionar used _dc, but _dcDel still carries the previous parameter, so it is
            // cleared here.
            _dcDel.Parameters.Clear();

            // Deletes the process row itself, last.
            _dcDel.CommandText = "DELETE FROM DepuracionProceso_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dcDel, "codDepuracionProceso", codDepuracionProceso);
            Motor.EjecutarNoQuery(_dcDel);

            // Action "D" is recorded with the pre-delete snapshot.
            Motor.Auditoria.Pista("PP", "DepuracionProceso", "D", auditoria);
        }

        /// <summary>
        /// Cambia el estado del proceso y la fecha de corte
        /// </summary>
        /// <param name="codDepuracionProceso">Código de la depuración</param>
        /// <param name="codDepuracionEstado">Estado con el que se debe actualizar</param>
        /// <param name="fechaCorte">Fecha de corte con la que se debe actualizar</param>
        public void IniciarProceso(string codDepuracionProceso, decimal codDepuracionEstado, DateTime fechaCorte)
        {
            // Only the state and the cutoff date change. Unlike ActualizarEstado, no before or
            // after image is audited.
            _dc.Parameters.Clear();
            // A code with no matching row updates nothing and raises no error here.
            _dc.CommandText = "UPDATE DepuracionProceso_TPP SET coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
                              ", fechacorte = " + Motor.CrearParam(_dc, "fechaCorte", fechaCorte) +
                              " WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
            Motor.EjecutarNoQuery(_dc);
        }

        /// <summary>
        /// Cree los registros de los empleados a depurar correspondientes al proceso
        /// </summary>
        /// <param name="codDepuracionProceso">Código de la depuración</param>
        /// <param name="fechaCorte">Fecha de corte del proceso</param>
        public void IniciarProcesoEmpleado(string codDepuracionProceso, DateTime fechaCorte)
        {
            // The fechaCorte parameter is created once with CrearParam in the first subquery; the
            // later comparisons refer to it through Motor.NombreParam, so all four compare against
            // the same value. The process code is written into the text through Motor.Sql.Cadena.
            _dc.Parameters.Clear();
            // One row is inserted per current employment detail. A VinculacionDet_TPP row
            // qualifies when its fechaini equals the latest fechaini among that employee's tiporeg
            // 1 or 2 details covering the cutoff: fechaini <= cutoff, and fechafin >= cutoff or
            // NULL. Its employment must also have the latest fechaingresoempresa among the
            // employee's qualifying employments with codvinculacionestado other than 2. The
            // dependency is coddependenciaencargo when present, otherwise coddependencia.
            _dc.CommandText = 
                "INSERT INTO DepuracionEmpleado_TPP (" +
                    "coddepuracionproceso, coddependencia, codempleado, numvinculacion, vinculaciondet" +
                ") " +
                "SELECT " +
                    Motor.Sql.Cadena(codDepuracionProceso) + ", " +
                    "CASE " +
                    "    WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                    "    ELSE vd.coddependencia " +
                    "END coddependencia, " +
                    "v.codempleado, " +
                    "v.numvinculacion, " +
                    "vd.vinculaciondet " +
                "FROM Vinculacion_TPP v " +
                "INNER JOIN VinculacionDet_TPP vd ON v.numvinculacion = vd.numvinculacion " +
                "WHERE vd.fechaini IS NOT NULL " +
                "AND vd.tiporeg IN (1, 2) " +
                "AND v.codvinculacionestado <> 2 " +
                "AND vd.fechaini = ( " +
                    "SELECT MAX(vd2.fechaini) " +
                    "FROM Vinculacion_TPP v2 " +
                    "INNER JOIN VinculacionDet_TPP vd2 ON v2.numvinculacion = vd2.numvinculacion " +
                    "WHERE v.codempleado = v2.codempleado " +
                    "AND vd2.fechaini IS NOT NULL " +
                    "AND vd2.tiporeg IN (1, 2) " +
                    "AND vd2.fechaini <= " + Motor.CrearParam(_dc, "fechaCorte", (fechaCorte)) + " " +
                    "AND (vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                ") " +
                "AND (" +
                    "V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) " +
                                                "FROM VINCULACION_TPP V2 " +
                                                "INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = V2.NUMVINCULACION " +
                                                "WHERE V2.CODVINCULACIONESTADO <> 2 AND " +
                                                      "V2.CODEMPLEADO = V.CODEMPLEADO AND " +
                                                      "VD2.FECHAINI IS NOT NULL AND " +
                                                      "VD2.TIPOREG IN(1, 2) AND " +
                                                      "vd2.fechaini <= " + Motor.NombreParam("fechaCorte") + " AND " +
                                                      "(vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                                                ") " +
                ") " +
                "GROUP BY " +
                    "CASE " +
                    "    WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                    "    ELSE vd.coddependencia " +
                    "END, " +
                    "v.codempleado, " +
                    "v.numvinculacion, " +
                    "vd.vinculaciondet";
            // Example: an employee has one open-ended detail starting before the cutoff and
            // another starting after it. Only the first is inserted, because the second fails
            // fechaini <= cutoff inside the subquery. GROUP BY over the four output columns
            // collapses identical rows.
            Motor.EjecutarNoQuery(_dc);
        }

        /// <summary>
        /// Cree los registros de los empleados a depurar correspondientes al proceso
        /// </summary>
        /// <param name="codDepuracionProceso">Código de la depuración</param>
        /// <param name="codDepuracionEstado">Estado con el que se debe actualizar</param>
        /// <param name="fechaCorte">Fecha de corte del proceso</param>
        /// <param name="codResponsableDefecto"></param>
        public void IniciarProcesoDependencia(string codDepuracionProceso, decimal codDepuracionEstado, DateTime fechaCorte, decimal codResponsableDefecto)
        {
            // Selects the same current employment as IniciarProcesoEmpleado, but groups only by
            // the chosen dependency. Each dependency with at least one current employee therefore
            // gets one row per run.
            _dc.Parameters.Clear();
            // The responsible employee comes from the database function ObtenerResponsable_FPP,
            // prefixed by Motor.Sql.Owner(). It receives the dependency, the cutoff parameter and
            // codResponsableDefecto. The only CrearParam for fechaCorte sits in this select list,
            // and the WHERE clause reuses it by name. codResponsableDefecto is formatted into the
            // text, while codDepuracionEstado is a parameter.
            _dc.CommandText = "INSERT INTO DepuracionDependencia_TPP (" +
                                  "coddepuracionproceso, coddependencia, codempleadoresponsable, coddepuracionestado" +
                              ") " +
                              "SELECT " +
                                  Motor.Sql.Cadena(codDepuracionProceso) + ", " +
                                  "CASE " +
                                      "WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                      "ELSE vd.coddependencia " +
                                  "END coddependencia" +
                                  string.Format(", {0}ObtenerResponsable_FPP(CASE WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo ELSE vd.coddependencia END, {1}, {2}) codempleadoresponsable", Motor.Sql.Owner(), Motor.CrearParam(_dc, "fechaCorte", (fechaCorte)), codResponsableDefecto)+ 
                                  ", " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
                              " FROM Vinculacion_TPP v " +
                              "INNER JOIN VinculacionDet_TPP vd ON v.numvinculacion = vd.numvinculacion " +
                              "WHERE vd.fechaini IS NOT NULL " +
                              "AND vd.tiporeg IN (1, 2) " +
                              "AND v.codvinculacionestado <> 2 " +
                              "AND vd.fechaini = ( " +
                                "SELECT MAX(vd2.fechaini) " +
                                "FROM Vinculacion_TPP v2 " +
                                "INNER JOIN VinculacionDet_TPP vd2 ON v2.numvinculacion = vd2.numvinculacion " +
                                "WHERE v.codempleado = v2.codempleado " +
                                "AND vd2.fechaini IS NOT NULL " +
                                "AND vd2.tiporeg IN (1, 2) " +
                                "AND vd2.fechaini <= " + Motor.NombreParam("fechaCorte") + " " +
                                "AND (vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                              ") " +
                              "AND (" +
                                    "V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) " +
                                                                "FROM VINCULACION_TPP V2 " +
                                                                "INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = V2.NUMVINCULACION " +
                                                                "WHERE V2.CODVINCULACIONESTADO <> 2 AND " +
                                                                      "V2.CODEMPLEADO = V.CODEMPLEADO AND " +
                                                                      "VD2.FECHAINI IS NOT NULL AND " +
                                                                      "VD2.TIPOREG IN(1, 2) AND " +
                                                                      "vd2.fechaini <= " + Motor.NombreParam("fechaCorte") + " AND " +
                                                                      "(vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                                                                ") " +
                                ") " +
                              "GROUP BY " +
                                "CASE " +
                                "    WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                "    ELSE vd.coddependencia " +
                                "END";
            // Rows are inserted in one statement, so the number of rows equals the number of
            // distinct dependencies found.
            Motor.EjecutarNoQuery(_dc);
        }

        /// <summary>
        /// Cree los registros de los empleados a depurar correspondientes al proceso de validación
        /// </summary>
        /// <param name="codDepuracionProceso">Código de la depuración</param>
        /// <param name="codDepuracionEstado">Estado con el que se debe actualizar</param>
        /// <param name="fechaCorte">Fecha de corte del proceso</param>
        /// <param name="codResponsableDefecto"></param>
        public void IniciarProcesoDependenciaValidacion(string codDepuracionProceso, decimal codDepuracionEstado, DateTime fechaCorte, decimal codResponsableDefecto)
        {
            // Produces the same dependency rows as IniciarProcesoDependencia, but every row gets
            // codResponsableDefecto as its responsible employee rather than a value computed per
            // dependency.
            _dc.Parameters.Clear();
            // codResponsableDefecto is written into the text through string.Format, while the
            // state and the cutoff travel as parameters.
            _dc.CommandText = "INSERT INTO DepuracionDependencia_TPP (" +
                                  "coddepuracionproceso, coddependencia, codempleadoresponsable, coddepuracionestado" +
                              ") " +
                              "SELECT " +
                                  Motor.Sql.Cadena(codDepuracionProceso) + ", " +
                                  "CASE " +
                                      "WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                      "ELSE vd.coddependencia " +
                                  "END coddependencia" +
                                  string.Format(", {0} codempleadoresponsable", codResponsableDefecto) +
                                  ", " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
                              " FROM Vinculacion_TPP v " +
                              "INNER JOIN VinculacionDet_TPP vd ON v.numvinculacion = vd.numvinculacion " +
                              "WHERE vd.fechaini IS NOT NULL " +
                              "AND vd.tiporeg IN (1, 2) " +
                              "AND v.codvinculacionestado <> 2 " +
                              "AND vd.fechaini = ( " +
                                "SELECT MAX(vd2.fechaini) " +
                                "FROM Vinculacion_TPP v2 " +
                                "INNER JOIN VinculacionDet_TPP vd2 ON v2.numvinculacion = vd2.numvinculacion " +
                                "WHERE v.codempleado = v2.codempleado " +
                                "AND vd2.fechaini IS NOT NULL " +
                                "AND vd2.tiporeg IN (1, 2) " +
                                "AND vd2.fechaini <= " + Motor.CrearParam(_dc, "fechaCorte", (fechaCorte)) + " " +
                                "AND (vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                              ") " +
                              "AND (" +
                                    "V.FECHAINGRESOEMPRESA = (SELECT MAX(V2.FECHAINGRESOEMPRESA) " +
                                                                "FROM VINCULACION_TPP V2 " +
                                                                "INNER JOIN VINCULACIONDET_TPP VD2 ON VD2.NUMVINCULACION = V2.NUMVINCULACION " +
                                                                "WHERE V2.CODVINCULACIONESTADO <> 2 AND " +
                                                                      "V2.CODEMPLEADO = V.CODEMPLEADO AND " +
                                                                      "VD2.FECHAINI IS NOT NULL AND " +
                                                                      "VD2.TIPOREG IN(1, 2) AND " +
                                                                      "vd2.fechaini <= " + Motor.NombreParam("fechaCorte") + " AND " +
                                                                      "(vd2.fechafin >= " + Motor.NombreParam("fechaCorte") + " OR vd2.fechafin IS NULL) " +
                                                                ") " +
                                ") " +
                              "GROUP BY " +
                                "CASE " +
                                "    WHEN vd.coddependenciaencargo IS NOT NULL THEN vd.coddependenciaencargo " +
                                "    ELSE vd.coddependencia " +
                                "END";
            // Here the fechaCorte parameter is created in the first subquery, and the later
            // comparisons reuse it by name.
            Motor.EjecutarNoQuery(_dc);
        }

        /// <summary>
        /// Obtiene las columnas disponibles de un objeto
        /// </summary>
        /// <returns>Lista de columnas</returns>
        public List<Dictionary<string, object>> ObtenerColumnas(string objeto)
        {
            // Each active column of the object becomes one dictionary with keys
            // CodDepuracionColumna, Objeto, Columna and Etiqueta.
            List<Dictionary<string, object>> collResultado = new List<Dictionary<string, object>>();

            _dc.Parameters.Clear();

            _dc.CommandText = "SELECT coddepuracioncolumna, objeto, columna, etiqueta ";
            _dc.CommandText += "FROM DepuracionColumna_TPP ";
            // Matching ignores case: the column is uppercased in SQL and the argument with
            // ToUpperInvariant, so "empleado" matches a stored "Empleado". A null objeto throws
            // NullReferenceException before any query runs. Only rows with activo = 1 are
            // returned.
            _dc.CommandText += "WHERE activo = 1 AND " + Motor.Sql.Upper("objeto") + " = " + Motor.CrearParam(_dc, "objeto", objeto.ToUpperInvariant()) + " ";
            // The list keeps the configured orden, with etiqueta breaking ties.
            _dc.CommandText += "ORDER BY orden, etiqueta";
            try
            {
                // A data reader needs an open connection, so it is opened here and closed in
                // finally, whether reading succeeds or throws.
                _cnBD.Open();
                using (IDataReader dr = Motor.CrearDataReader(_dc))
                {
                    while (dr.Read())
                    {
                        // A fresh dictionary per row keeps the entries independent. The typed
                        // getters require column 0 to be decimal and columns 1 to 3 to be non-NULL
                        // strings.
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        // key = columna, valor = valor del dato
                        dict.Add("CodDepuracionColumna", dr.GetDecimal(0));
                        dict.Add("Objeto", dr.GetString(1));
                        dict.Add("Columna", dr.GetString(2));
                        dict.Add("Etiqueta", dr.GetString(3));
                        collResultado.Add(dict);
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

            // An object with no active columns yields an empty list, not null.
            return collResultado;
        }

        /// <summary>
        /// Obtiene las columnas seleccionadas para un proceso de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        /// <returns>Lista de columnas seleccionadas</returns>
        public List<decimal> ObtenerColumnasMarcadas(string codDepuracionProceso)
        {
            // Reads the same rows that SeleccionarColumnas loads, but returns only the column
            // codes as a list, without filling _ds or checking the provider.
            List<decimal> collResultado = new List<decimal>();

            _dc.Parameters.Clear();

            _dc.CommandText = "SELECT coddepuracioncolumna FROM DepuracionProcesoColumna_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);

            try
            {

                // Opened explicitly for the reader and closed in finally.
                _cnBD.Open();

                using (IDataReader dr = Motor.CrearDataReader(_dc))
                {
                    // Each code is read as decimal, so the column must hold non-NULL numeric
                    // values.
                    while (dr.Read())
                        collResultado.Add(dr.GetDecimal(0));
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
            // A process with no selected columns gives an empty list.
            return collResultado;
        }

        /// <summary>
        /// Obtiene los pasos seleccionados para un proceso de depuración
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        /// <returns>Lista de pasos seleccionados</returns>
        public List<decimal> ObtenerPasosMarcados(string codDepuracionProceso)
        {
            // Works like ObtenerColumnasMarcadas, over ProcesoPasoValidacion_TPP, and returns only
            // the step codes.
            List<decimal> collResultado = new List<decimal>();

            _dc.Parameters.Clear();

            _dc.CommandText = "SELECT codpasovalidacion FROM ProcesoPasoValidacion_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);

            try
            {

                // Opened for the reader and closed in finally, even when reading throws.
                _cnBD.Open();

                using (IDataReader dr = Motor.CrearDataReader(_dc))
                {
                    while (dr.Read())
                        collResultado.Add(dr.GetDecimal(0));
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
            // A process with no steps gives an empty list.
            return collResultado;
        }

        /// <summary>
        /// Obtiene las opciones seleccionadas para un tipo de proceso
        /// </summary>
        /// <param name="codTipoProceso">Código del tipo de proceso</param>
        /// <returns></returns>
        public int ObtenerOpcionesTipoProceso(decimal codTipoProceso)
        {
            // A separate command is built on the shared connection and disposed by the using
            // block, so _dc is untouched.
            using (IDbCommand dc = Motor.CrearCommand(_cnBD))
            {
                dc.CommandText = "SELECT opciones FROM DepuracionTipoProceso_TPP WHERE codtipoproceso = " + Motor.CrearParam(dc, "codTipoProceso", codTipoProceso);

                // Convert.ToInt32 turns the scalar into an int; 0 is passed as LeerEscalar's
                // second argument.
                return Convert.ToInt32(Motor.LeerEscalar(dc, 0));
            }
        }

        /// <summary>
        /// Busca si hay un proceso por dependencia
        /// </summary>
        /// <param name="CodProceso">Codigo del Proceso</param>
        /// <returns>Boleano si es proceso de Dependencia o no</returns>
        public bool EsProcesoxDependencia(string CodProceso)
        {
            // Uses its own command, like ObtenerOpcionesTipoProceso, so the shared _dc keeps its
            // state.
            using (IDbCommand dc = Motor.CrearCommand(_cnBD))
            {
                // The CASE folds the stored flag into 0 or 1: 'N' or NULL gives 0, and any other
                // value, such as 'S', gives 1. Insertar and Actualizar write this flag from their
                // DepuracionProceso argument.
                dc.CommandText = "SELECT case when EsProcesoDependencia = 'N' or  EsProcesoDependencia  is null then 0 else 1 end FROM DEPURACIONPROCESO_TPP WHERE CodDepuracionProceso = " + Motor.CrearParam(dc, "CodDepuracionProceso", CodProceso);

                // Only a scalar equal to 1 gives true; 0, including the 0 passed to LeerEscalar,
                // gives false.
                if (Convert.ToInt32(Motor.LeerEscalar(dc, 0)).Equals(1))
                {
                    return true;
                }
                else
                {
                    return false;
                };
            }
        }

        /// <summary>
        /// Obtiene los procesos de depuración en los que un empleado es responsable
        /// </summary>
        /// <param name="codTipoProceso"></param>
        /// <param name="codEmpleadoResponsable">Código del empleado responsable de la depuración</param>
        /// <param name="estados">Estados a consultar</param>
        /// <returns>Código del proceso</returns>
        public string ObtenerProcesoDepuracion(decimal codTipoProceso, decimal codEmpleadoResponsable, string estados)
        {
            // Finds a process of the given type in one of the listed states where the employee is
            // responsible for one of its dependencies.
            using (IDbCommand dc = Motor.CrearCommand(_cnBD))
            {
                // estados is a comma-separated code list that CrearParamsEstados turns into
                // parameters on this command. If no piece parses as a number, the IN list is left
                // empty.
                dc.CommandText = "SELECT dp.coddepuracionproceso " +
                                 "FROM DepuracionProceso_TPP dp " +
                                 "INNER JOIN DepuracionDependencia_TPP dd " +
                                 "ON dp.coddepuracionproceso = dd.coddepuracionproceso " +
                                 "WHERE dp.codtipoproceso = " + Motor.CrearParam(dc, "codTipoProceso", codTipoProceso) +
                                 " AND dd.codempleadoresponsable = " + Motor.CrearParam(dc, "codEmpleado", codEmpleadoResponsable) +
                                 " AND dp.coddepuracionestado IN (" + CrearParamsEstados(dc, estados) + ")";

                // The result is read as a single scalar, so with several matches it is whichever
                // value the database returns first. String.Empty is passed as LeerEscalar's second
                // argument, and ToString() gives the text.
                return Motor.LeerEscalar(dc, String.Empty).ToString();
            }
        }

        /// <summary>
        /// Obtiene el proceso de depuración en el que el empleado está involucrado
        /// </summary>
        /// <param name="codTipoProceso">Código del tipo de proceso</param>
        /// <param name="codEmpleado">Código del empleado</param>
        /// <param name="estados">Estados a consultar</param>
        /// <returns>Información del proceso de depuración(Codigo, Dependencia)</returns>
        public Dictionary<string, string> ObtenerProcesoValidacion(decimal codTipoProceso, decimal codEmpleado, string estados)
        {
            // Finds the process and dependency under which the employee is listed for a process of
            // the given type in one of the listed states.
            using (IDbCommand dc = Motor.CrearCommand(_cnBD))
            {
                // The join goes through DepuracionEmpleado_TPP, so only employees seeded by
                // IniciarProcesoEmpleado can match.
                dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia " +
                                 "FROM DepuracionEmpleado_TPP de " +
                                 "INNER JOIN DepuracionProceso_TPP dp " +
                                 "ON de.coddepuracionproceso = dp.coddepuracionproceso " +
                                 "WHERE dp.codtipoproceso = " + Motor.CrearParam(dc, "codTipoProceso", codTipoProceso) +
                                 " AND de.codempleado = " + Motor.CrearParam(dc, "codEmpleado", codEmpleado) +
                                 " AND dp.coddepuracionestado IN (" + CrearParamsEstados(dc, estados) + ")";
                try
                {
                    // Opened for the reader; finally closes it even though the return happens
                    // inside the try.
                    _cnBD.Open();

                    Dictionary<string, string> dictInfo = new Dictionary<string, string>();
                    using (IDataReader dr = Motor.CrearDataReader(dc))
                    {
                        // Only the first row is read. With no match the dictionary stays empty, so
                        // callers must check for the keys. Both columns are read with GetString
                        // and must be non-NULL text.
                        if (dr.Read())
                        {
                            dictInfo.Add("CodDepuracionProceso", dr.GetString(0));
                            dictInfo.Add("CodDependencia", dr.GetString(1));
                        }
                    }
                    return dictInfo;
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
        }

        /// <summary>
        /// Determina si existe una dependencia en estados determinados
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="estados"></param>
        /// <returns></returns>
        public bool ExisteDependenciaXEstado(string codDepuracionProceso, string estados)
        {
            // The shared _dc is reused here, so its previous parameters are cleared first.
            _dc.Parameters.Clear();

            // Selects the constant 1 for each dependency row of the process whose state is in the
            // list.
            _dc.CommandText = "SELECT 1 FROM DepuracionDependencia_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
                              " AND coddepuracionestado IN (" + CrearParamsEstados(_dc, estados) + ")";
            // Convert.ToBoolean on the int gives true for 1 and false for 0, the value passed as
            // LeerEscalar's second argument.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }

        /// <summary>
        /// Determina si existe un empleado en un estado determinado
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codEstadoEmpFinal"></param>
        /// <returns></returns>
        public bool ExisteEmpleadoXEstado(string codDepuracionProceso, decimal codEstadoEmpFinal)
        {
            _dc.Parameters.Clear();

            // True when at least one employee row of the process has the given final state.
            _dc.CommandText = "SELECT 1 FROM DepuracionEmpleado_TPP WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
                              " AND codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal);
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }

        /// <summary>
        /// Determina si existe un proceso de depuración en curso
        /// </summary>
        /// <param name="codTipoProceso"></param>
        /// <param name="estadoCerrado"></param>
        /// <returns></returns>
        public bool ExisteProcesoEnCurso(decimal codTipoProceso, decimal estadoCerrado)
        {
            _dc.Parameters.Clear();

            // Any process of the type whose state differs from estadoCerrado counts as in
            // progress. For example, with estadoCerrado 4, a process in state 1 makes this true,
            // while one with only state 4 rows makes it false.
            _dc.CommandText = "SELECT 1 FROM DepuracionProceso_TPP WHERE codtipoproceso = " + Motor.CrearParam(_dc, "codTipoProceso", codTipoProceso) +
                              " AND coddepuracionestado <> " + Motor.CrearParam(_dc, "estadoCerrado", estadoCerrado);
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
        }

        /// <summary>
        /// Cambia el estado del proceso 
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso</param>
        /// <param name="codDepuracionEstado">Estado a aplicar</param>
        public void ActualizarEstado(string codDepuracionProceso, decimal codDepuracionEstado)
        {
            // The before image is taken through the gated reload, then serialized before the
            // update runs.
            Seleccionar(codDepuracionProceso, true);
            string auditoria = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);

            _dc.Parameters.Clear();
            // Only the state column changes. The WHERE clause on the key limits the update to at
            // most the one process.
            _dc.CommandText = "UPDATE DepuracionProceso_TPP SET coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
                              " WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
            Motor.EjecutarNoQuery(_dc);

            // The row is reloaded after the update to build the after image.
            Seleccionar(codDepuracionProceso, true);
            string auditoriaU = Motor.Auditoria.SerializarJson(DepuracionProcesoDataTable);
            // Action "U" is recorded with the new image and the previous one.
            Motor.Auditoria.Pista("PP", "DepuracionProceso", "U", auditoriaU, auditoria);
        }

        /// <summary>
        /// Genera la información para actualizar maestras en masa
        /// </summary>
        /// <param name="codDepuracionProceso">Código del proceso de depuración</param>
        public void CargarInfoActualizacionMasiva(string codDepuracionProceso)
        {
            // Loads one or more rows per eligible employee of the process into
            // ActualizacionMasiva, giving the dependency and the encargo dependency to apply.
            _dc.Parameters.Clear();
            // Only change rows (CAMBIO = 1) are joined. A reported value in column 40 replaces the
            // dependency, and one in column 43 fills the encargo, each falling back to
            // DEP.CODDEPENDENCIA when NULL. Grouping includes the column code. Example: with
            // changes V in 40 and W in 43 and dependency D, an employee yields (D replaced by V,
            // '') and (D, W). With no change rows, or only in other columns, the employee yields
            // (D, ''). Employees are kept when their state is 2 or their final state is 6 or 8,
            // never when the state is 3.
            _dc.CommandText = "SELECT " +
                                 "DEM.CODEMPLEADO, " +
                                 " CASE WHEN DEC.CODDEPURACIONCOLUMNA = 40 THEN(CASE WHEN DEC.VALORREPORTADO IS NULL THEN DEP.CODDEPENDENCIA ELSE DEC.VALORREPORTADO END) ELSE DEP.CODDEPENDENCIA END CODDEPENDENCIA, " +                              
                                 "CASE WHEN DEC.CODDEPURACIONCOLUMNA = 43 THEN(CASE WHEN DEC.VALORREPORTADO IS NULL THEN DEP.CODDEPENDENCIA ELSE DEC.VALORREPORTADO END) ELSE '' END CODDEPENDENCIAENCARGO " +
                              "FROM DEPURACIONEMPLEADO_TPP DEM " +
                              "LEFT JOIN DEPURACIONEMPLEADOCOLUMNA_TPP DEC ON DEM.CODDEPURACIONPROCESO = DEC.CODDEPURACIONPROCESO AND DEC.CODDEPENDENCIA = DEM.CODDEPENDENCIA AND DEC.CODEMPLEADO = DEM.CODEMPLEADO AND DEC.CAMBIO = 1 " +
                              "INNER JOIN DEPURACIONDEPENDENCIA_TPP DEP ON DEP.CODDEPURACIONPROCESO = DEM.CODDEPURACIONPROCESO AND DEP.CODDEPENDENCIA = DEM.CODDEPENDENCIA " +
                              "WHERE(DEM.CODDEPURACIONESTADOEMP = 2 OR DEM.CODESTADOEMPFINAL IN(6, 8))" +
                              "AND CODDEPURACIONESTADOEMP NOT IN (3)" +
                              " AND DEM.CODDEPURACIONPROCESO = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
                              " GROUP BY " +
                              "  DEM.CODEMPLEADO, " +
                              "  DEC.CODDEPURACIONCOLUMNA, DEP.CODDEPENDENCIA, DEC.VALORREPORTADO " +
                              "ORDER BY DEM.CODEMPLEADO";
            // Filled through _da with the query just placed in _dc.
            Motor.CargarDatos(_ds, _da, "ActualizacionMasiva");
        }

        /// <summary>
        /// Genera la información a actualizar a los empleados
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDepuracionEstado"></param>
        /// <param name="codDepuracionEstadoEmp"></param>
        /// <param name="codEstadoEmpFinal"></param>
        public void CargarInfoActualizacionEmpleados(string codDepuracionProceso, decimal codDepuracionEstado, decimal codDepuracionEstadoEmp, decimal codEstadoEmpFinal)
        {
            // Loads one row per employee and reported column of the process into
            // ActualizacionEmpleados. Unlike the three-argument overload, this one also requires
            // the process itself to be in codDepuracionEstado.
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dc.columna, dec.valorreportado ";
            _dc.CommandText += "FROM DepuracionEmpleado_TPP de ";
            _dc.CommandText += "INNER JOIN DepuracionProceso_TPP dp ON de.coddepuracionproceso = dp.coddepuracionproceso ";
            // Because these are inner joins, employees without reported columns do not appear.
            // Unlike CargarInfoActualizacionMasiva, no CAMBIO filter is applied.
            _dc.CommandText += "INNER JOIN DepuracionEmpleadoColumna_TPP dec ON de.coddepuracionproceso = dec.coddepuracionproceso AND de.coddependencia = dec.coddependencia ";
            _dc.CommandText += "AND de.codempleado = dec.codempleado ";
            _dc.CommandText += "INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna ";
            _dc.CommandText += "WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " ";
            // This condition on the process state is the only difference from the overload below.
            _dc.CommandText += "AND dp.coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) + " ";
            _dc.CommandText += "AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) + " ";
            _dc.CommandText += "AND de.codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + " ";
            // Only columns configured for objeto 'EMPLEADO' and marked active are included.
            _dc.CommandText += "AND dc.objeto = 'EMPLEADO' AND dc.activo = 1 ";
            // Each employee's rows come together, with its columns in the configured orden, so a
            // caller can walk them employee by employee.
            _dc.CommandText += "ORDER BY de.codempleado, dc.orden, dc.columna";
            Motor.CargarDatos(_ds, _da, "ActualizacionEmpleados");
        }

        /// <summary>
        /// Genera la información a actualizar a los empleados
        /// </summary>
        /// <param name="codDepuracionProceso"></param>
        /// <param name="codDepuracionEstadoEmp"></param>
        /// <param name="codEstadoEmpFinal"></param>
        public void CargarInfoActualizacionEmpleados(string codDepuracionProceso, decimal codDepuracionEstadoEmp, decimal codEstadoEmpFinal)
        {
            // Same query as the four-argument overload, but without the condition on the process
            // state.
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dc.columna, dec.valorreportado ";
            _dc.CommandText += "FROM DepuracionEmpleado_TPP de ";
            _dc.CommandText += "INNER JOIN DepuracionProceso_TPP dp ON de.coddepuracionproceso = dp.coddepuracionproceso ";
            _dc.CommandText += "INNER JOIN DepuracionEmpleadoColumna_TPP dec ON de.coddepuracionproceso = dec.coddepuracionproceso AND de.coddependencia = dec.coddependencia ";
            _dc.CommandText += "AND de.codempleado = dec.codempleado ";
            _dc.CommandText += "INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna ";
            _dc.CommandText += "WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) + " ";
            _dc.CommandText += "AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) + " ";
            _dc.CommandText += "AND de.codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal) + " ";
            _dc.CommandText += "AND dc.objeto = 'EMPLEADO' AND dc.activo = 1 ";
            _dc.CommandText += "ORDER BY de.codempleado, dc.orden, dc.columna";
            // Loads into the same ActualizacionEmpleados table as the other overload.
            Motor.CargarDatos(_ds, _da, "ActualizacionEmpleados");
        }

        /// <summary>
        /// Obtiene los pasos disponibles para la validación
        /// </summary>
        /// <returns>Col de pasos y nombre del paso</returns>
        public Dictionary<decimal, string> ObtenerPasos()
        {
            // Maps each validation step code to its name, reading the whole catalog.
            var collResultado = new Dictionary<decimal, string>();

            _dc.Parameters.Clear();
            // No filter is applied: every row of PasoValidacion_TPP is read, in the order of the
            // orden column.
            _dc.CommandText = "SELECT codpasovalidacion, pasovalidacion FROM PasoValidacion_TPP ORDER BY orden";
            try
            {
                // Opened for the reader and closed in finally.
                _cnBD.Open();
                using (IDataReader dr = Motor.CrearDataReader(_dc))
                {
                    // Dictionary.Add throws ArgumentException if the same codpasovalidacion is
                    // read twice.
                    while (dr.Read())
                        collResultado.Add(dr.GetDecimal(0), dr.GetString(1));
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

            // An empty catalog gives an empty dictionary.
            return collResultado;
        }

        /// <summary>
        /// Crea un parámetro por cada código numérico de la lista de estados separada por comas
        /// </summary>
        /// <param name="dc">Comando al que se agregan los parámetros</param>
        /// <param name="estados">Estados separados por comas</param>
        /// <returns>Nombres de los parámetros separados por comas</returns>
        private string CrearParamsEstados(IDbCommand dc, string estados)
        {
            // Holds the placeholder text of each parameter created, in input order.
            List<string> nombres = new List<string>();
            // Numbers the parameters estado0, estado1 and so on, so that they do not clash on the
            // same command.
            int indice = 0;

            // A null estados is treated as empty, and splitting it gives one empty piece, which
            // fails to parse.
            foreach (string estado in (estados ?? string.Empty).Split(','))
            {
                decimal valor;
                // Only pieces that parse as numbers under the invariant culture produce a
                // parameter, and indice advances only for those, so the names stay consecutive.
                // Example: "1, 3,x" splits into "1", " 3" and "x"; after trimming, 1 and 3 become
                // estado0 and estado1, and "x" is skipped.
                if (decimal.TryParse(estado.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out valor))
                    nombres.Add(Motor.CrearParam(dc, "estado" + indice++, valor));
            }

            // Returns the placeholders joined by ", ". An empty, null or all-invalid estados
            // returns an empty string, leaving the caller's IN list empty.
            return string.Join(", ", nombres);
        }

        #region Métodos de la clase BaseBD
        /// <summary>
        /// Liberar los recursos utilizados
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The connection, the three commands and the dataset are disposed only when disposing
            // is true.
            if (disposing)
            {
                if (_cnBD != null)
                    _cnBD.Dispose();
                if (_dc != null)
                    _dc.Dispose();
                if (_dcColumna != null)
                    _dcColumna.Dispose();
                if (_dcDel != null)
                    _dcDel.Dispose();
                if (_ds != null)
                    _ds.Dispose();
            }

            // The fields are set to null in both cases. Later calls that touch _dc or _ds, and the
            // table properties, then throw NullReferenceException.
            _cnBD = null;
            _dc = null;
            _dcColumna = null;
            _dcDel = null;
            _ds = null;

            // The base class is disposed last, after this class has released its own members.
            base.Dispose(disposing);
        }
        #endregion
    }
}
