/*
 * Coordinates the employee side of a depuration process. It loads an employee's depuration record,
 * builds column lists that pair current values with reported values, and saves validations, edits,
 * revisions and final reports through a single data-access object. The same object also acts as a
 * file importer that turns one delimited record into an insert or update of a family member.
 * Validation helpers copy their checked inputs into the public properties, and the write calls
 * that follow read those properties, so each validator must run before its write. Most writes run
 * inside a Motor transaction, which is rolled back only while it is still active before the
 * exception is rethrown. Every step-tracking update first writes step 1 and then the specific
 * step.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Serves both the interactive screens, through the public select, update and report methods,
    /// and file import, through Procesar from IArchivoImportacion. An instance keeps state between
    /// calls: the record properties, and the import dictionaries and operation type used by Valor.
    /// </summary>
    public class DepuracionEmpleadoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// The single data-access object behind every query and write here. Several methods load
        /// one of its tables and then return that table's DefaultView, so a later load through the
        /// same object changes what an earlier view shows.
        /// </summary>
        private DepuracionEmpleadoBD _bdDepuracionEmpleado;
        /// <summary>
        /// Used only by Procesar, to read the expected import column layout for an employee;
        /// disposed with this object.
        /// </summary>
        private DepuracionDependenciaPrc _depuracionDependenciaPrc;
        /// <summary>
        /// Used only by Procesar, to insert or update the family record once the imported values
        /// are resolved; disposed with this object.
        /// </summary>
        private FamiliarPrc _familiarPrc;
        /// <summary>
        /// Holds the column name and imported value pairs for the record Procesar is handling.
        /// Procesar rebuilds it on every call, and Valor reads it.
        /// </summary>
        private Dictionary<string, string> _valoresCargados;
        /// <summary>
        /// Holds the stored values of the family record being updated; Procesar fills it only for
        /// "U" operations, and Valor reads it only when the operation is "U".
        /// </summary>
        private Dictionary<string, string> _valoresFamiliar;
        /// <summary>
        /// Set to "I" or "U" by Procesar before Valor is called; Valor uses it to decide whether
        /// stored family values can fill columns missing from the import.
        /// </summary>
        private string _tipoOperacion;

        #region Propiedades

        /// <summary>
        /// When true, each Motor.Seguridad.Permiso call in this class is skipped; the flag is also
        /// passed into the data and dependency helpers.
        /// </summary>
        private bool _esHumanoEL { get; set; }

        /// <summary>
        /// Passed only to the constructors of the data and dependency helpers; nothing else in this
        /// class reads it.
        /// </summary>
        private decimal _usuario { get; set; }

        /// <summary>
        /// The record properties below are filled either by Seleccionar from the loaded row or by
        /// the Validar* helpers from checked input. Write methods read these properties rather than
        /// their raw string parameters.
        /// </summary>
        public string CodDepuracionProceso { get; set; }
        public string CodDependencia { get; set; }
        public decimal CodEmpleado { get; set; }
        public string ObservacionRector { get; set; }
        public string ObservacionInconsistencias { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public decimal CodDepuracionEstadoEmp { get; set; }
        public decimal CodDepuracionEstadoMotivo { get; set; }
        public string MotivoOtros { get; set; }
        public decimal CodEstadoEmpFinal { get; set; }
        public decimal CodDepuracionEstadoOri { get; set; }
        /// <summary>
        /// True only after Seleccionar found exactly one matching row; otherwise false, and the
        /// other properties keep their earlier values.
        /// </summary>
        public bool Existe { get; set; }

        #endregion Propiedades

        #region Constructor

        /// <summary>
        /// Builds the three helpers in this order and shares Motor, the permission flag and the
        /// user value with the data and dependency helpers; FamiliarPrc receives only Motor.
        /// </summary>
        public DepuracionEmpleadoPrc(Motor MotorBD, bool esHumanoEL, decimal usuario)
            : base(MotorBD)
        {
            _esHumanoEL = esHumanoEL;
            _usuario = usuario;
            _bdDepuracionEmpleado = new DepuracionEmpleadoBD(Motor, _esHumanoEL, _usuario);
            _depuracionDependenciaPrc = new DepuracionDependenciaPrc(Motor, _esHumanoEL, _usuario);
            _familiarPrc = new FamiliarPrc(Motor);
        }

        /// <summary>
        /// Same setup with permission checks left on (_esHumanoEL false) and the user value set to
        /// -1.
        /// </summary>
        public DepuracionEmpleadoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _esHumanoEL = false;
            _usuario = -1;
            _bdDepuracionEmpleado = new DepuracionEmpleadoBD(Motor, _esHumanoEL, _usuario);
            _depuracionDependenciaPrc = new DepuracionDependenciaPrc(Motor, _esHumanoEL, _usuario);
            _familiarPrc = new FamiliarPrc(Motor);
        }

        #endregion Constructor

        #region Funciones Generales

        /// <summary>
        /// Checks the "S" permission unless _esHumanoEL is set, loads the row through the data
        /// object, then copies it into the properties via the private Seleccionar.
        /// </summary>
        public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");
            _bdDepuracionEmpleado.Seleccionar(codDepuracionProceso, codDependencia, codEmpleado);
            Seleccionar();
        }

        /// <summary>
        /// Performs the same load and copy as Seleccionar but never calls the permission check;
        /// ObtenerColumnasValidar relies on it after its own check.
        /// </summary>
        public void SeleccionarSimple(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            _bdDepuracionEmpleado.SeleccionarSimple(codDepuracionProceso, codDependencia, codEmpleado);
            Seleccionar();
        }

        /// <summary>
        /// Wraps the single state update in its own transaction, so a failure leaves no partial
        /// change. The rollback runs only if the transaction is still active, and throw; rethrows
        /// the original exception unchanged.
        /// </summary>
        public void ActualizarDepuracionEstado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, string Estado)
        {
            try
            {
                Motor.BeginTransaction();
                _bdDepuracionEmpleado.ActualizarDepuracionEstado(codDepuracionProceso, codDependencia, codEmpleado, Estado);
                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Same transaction and rollback pattern as ActualizarDepuracionEstado, applied to the
        /// final-state update.
        /// </summary>
        public void ActualizarDepuracionEstadoFinal(string codDepuracionProceso, string codDependencia, decimal codEmpleado, string Estado)
        {
            try
            {
                Motor.BeginTransaction();
                _bdDepuracionEmpleado.ActualizarDepuracionEstadoFinal(codDepuracionProceso, codDependencia, codEmpleado, Estado);
                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Copies the row loaded by the last Seleccionar or SeleccionarSimple call into the public
        /// properties.
        /// </summary>
        private void Seleccionar()
        {
            var tabla = (DepuracionPlantaProcesoDs.DepuracionEmpleadoDataTable)_bdDepuracionEmpleado.DepuracionEmpleadoDataTable;
            // Only exactly one row counts as found; zero rows or several rows both set Existe to
            // false and leave every property unchanged.
            if (tabla.Rows.Count == 1)
            {
                var fila = (DepuracionPlantaProcesoDs.DepuracionEmpleadoRow)tabla.Rows[0];
                CodDepuracionProceso = fila.CodDepuracionProceso;
                CodDependencia = fila.CodDependencia;
                CodEmpleado = fila.CodEmpleado;
                // Nullable columns are assigned only when they hold a value, so a null column
                // leaves whatever the property held from an earlier selection on this instance.
                if (!fila.IsObservacionRectorNull()) ObservacionRector = fila.ObservacionRector;
                if (!fila.IsObservacionInconsistenciasNull()) ObservacionInconsistencias = fila.ObservacionInconsistencias;
                if (!fila.IsNumVinculacionNull()) NumVinculacion = fila.NumVinculacion;
                if (!fila.IsVinculacionDetNull()) VinculacionDet = fila.VinculacionDet;
                CodDepuracionEstadoEmp = fila.CodDepuracionEstadoEmp;
                if (!fila.IsCodDepuracionEstadoMotivoNull()) CodDepuracionEstadoMotivo = fila.CodDepuracionEstadoMotivo;
                if (!fila.IsMotivoOtrosNull()) MotivoOtros = fila.MotivoOtros;
                CodEstadoEmpFinal = fila.CodEstadoEmpFinal;
                CodDepuracionEstadoOri = fila.CodDepuracionEstadoOri;
                Existe = true;
            }
            else
                Existe = false;
        }

        #endregion Funciones Generales

        #region Consultar

        /// <summary>
        /// Converts the employee and state codes from text with TextADecimal before filtering.
        /// CargarFiltroELEmp below returns the DefaultView of the same
        /// DepuracionEmpleadoFiltroDataTable property.
        /// </summary>
        public DataView CargarFiltroEL(string codDepuracionProceso, string codDependencia, string codEmpleado, string codDepuracionEstadoEmp)
        {
            _bdDepuracionEmpleado.CargarFiltroEL(codDepuracionProceso, codDependencia, ClasesGeneralesPrc.TextADecimal(codEmpleado), ClasesGeneralesPrc.TextADecimal(codDepuracionEstadoEmp));
            return _bdDepuracionEmpleado.DepuracionEmpleadoFiltroDataTable.DefaultView;
        }

        /// <summary>
        /// Takes both codDependencia and CodDependencia as separate arguments and forwards them in
        /// that order alongside the converted codes.
        /// </summary>
        public DataView CargarFiltroELEmp(string codDepuracionProceso, string codDependencia, string codEmpleado, string codDepuracionEstadoEmp, string CodDependencia, string codEstadoEmpFinal)
        {
            _bdDepuracionEmpleado.CargarFiltroELEmp(codDepuracionProceso, codDependencia, ClasesGeneralesPrc.TextADecimal(codEmpleado), ClasesGeneralesPrc.TextADecimal(codDepuracionEstadoEmp), CodDependencia, codEstadoEmpFinal);
            return _bdDepuracionEmpleado.DepuracionEmpleadoFiltroDataTable.DefaultView;
        }

        /// <summary>
        /// Returns the built command rather than loaded data. If the state text contains a comma,
        /// for example "1,2", it is passed through as a string; a single value such as "3" is first
        /// converted with TextADecimal. Contains is called on the text directly, so that argument
        /// must not be null.
        /// </summary>
        public IDbCommand CargarFiltro(string codDepuracionProceso, string codDependencia, string fechaCorte, string fechaIni, string numDocumento, string nombre1, string apellido1, string codEmpleado, string codDepuracionEstadoEmp, string codEstadoEmpFinal)
        {
            return _bdDepuracionEmpleado.CargarFiltro(ClasesGeneralesPrc.TextAString(codDepuracionProceso), ClasesGeneralesPrc.TextAString(codDependencia), ClasesGeneralesPrc.TextADateTime(fechaCorte), ClasesGeneralesPrc.TextADateTime(fechaIni), ClasesGeneralesPrc.TextAString(numDocumento), ClasesGeneralesPrc.TextAString(nombre1), ClasesGeneralesPrc.TextAString(apellido1), ClasesGeneralesPrc.TextADecimal(codEmpleado), codDepuracionEstadoEmp.Contains(",") ? codDepuracionEstadoEmp : ClasesGeneralesPrc.TextADecimal(codDepuracionEstadoEmp), ClasesGeneralesPrc.TextADecimal(codEstadoEmpFinal));
        }

        /// <summary>
        /// CargarFiltroFamiliarEditados and ReportarEmpleado load into the same
        /// FiltroFamiliarDataTable, so they all share one table and view.
        /// </summary>
        public DataView CargarFiltroFamiliar(string codDepuracionProceso, decimal codEmpleado)
        {
            _bdDepuracionEmpleado.CargarFiltroFamiliar(codDepuracionProceso, codEmpleado);
            return _bdDepuracionEmpleado.FiltroFamiliarDataTable.DefaultView;
        }

        public DataView CargarFiltroFamiliarEditados(string codDepuracionProceso, decimal codEmpleado)
        {
            _bdDepuracionEmpleado.CargarFiltroFamiliarEditados(codDepuracionProceso, codEmpleado);
            return _bdDepuracionEmpleado.FiltroFamiliarDataTable.DefaultView;
        }

        /// <summary>
        /// Shares FiltroVinculacionDetHistoriaDataTable with the Editados variant below, so both
        /// return a view of the same table.
        /// </summary>
        public DataView CargarFiltroVinculacionDetHistoria(string codDepuracionProceso, decimal codEmpleado)
        {
            _bdDepuracionEmpleado.CargarFiltroVinculacionDetHistoria(codDepuracionProceso, codEmpleado);
            return _bdDepuracionEmpleado.FiltroVinculacionDetHistoriaDataTable.DefaultView;
        }

        public DataView CargarFiltroVinculacionDetHistoriaEditados(string codDepuracionProceso, decimal codEmpleado)
        {
            _bdDepuracionEmpleado.CargarFiltroVinculacionDetHistoriaEditados(codDepuracionProceso, codEmpleado);
            return _bdDepuracionEmpleado.FiltroVinculacionDetHistoriaDataTable.DefaultView;
        }

        #endregion Consultar

        #region Actualizar

        /// <summary>
        /// Checks the process, dependency and employee codes in that order and stores each one in
        /// its property as soon as it passes. A later failure therefore leaves the earlier
        /// properties already updated.
        /// </summary>
        private void ValidarDatos(string codDepuracionProceso, string codDependencia, string codEmpleado, List<DepuracionColumna> columnas)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");

            CodDepuracionProceso = codDepuracionProceso;

            if (string.IsNullOrEmpty(codDependencia))
                throw new ApplicationException("El código de dependencia no es válido");

            CodDependencia = codDependencia;

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");

            CodEmpleado = Convert.ToDecimal(codEmpleado);

            // Columns are checked in list order, and the first problem stops the loop. A non-empty
            // Resultado is thrown as its own message, and then an empty reported value on a
            // required column is rejected.
            foreach (var columna in columnas)
            {
                if (!string.IsNullOrEmpty(columna.Resultado))
                    throw new ApplicationException(columna.Resultado);

                if (string.IsNullOrEmpty(columna.ValorReportado) && columna.EsObligatoria)
                    throw new ApplicationException("El campo " + columna.Etiqueta + " es obligatorio");

                // For the CODPARENTESCO column (compared case-insensitively), the reported value
                // is rejected when it equals the whole configuration value read with default "21".
                // Unlike ReportarEmpleado, this comparison does not split the configuration value.
                if (columna.Columna.Equals("CODPARENTESCO", StringComparison.OrdinalIgnoreCase) && columna.ValorReportado.Equals(Motor.LeerConfiguracion(6174, "21")))
                    throw new ApplicationException("El valor del " + columna.Etiqueta + " no es válido");
            }
        }

        /// <summary>
        /// Saves columns for a new employee entry. Validation runs before any column is mapped, and
        /// both writes share one transaction.
        /// </summary>
        public void ActualizarNuevo(string codDepuracionProceso, string codDependencia, string codEmpleado, List<DepuracionColumna> columnas, string observacionRector, bool esActualizacion)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            ValidarDatos(codDepuracionProceso, codDependencia, codEmpleado, columnas);

            var columnasInsertar = new List<Dictionary<string, object>>();
            Dictionary<string, object> columnaInsertar;
            // In new entries, ValorActual is always DBNull and Cambio is always 1, because nothing
            // existed to compare against.
            foreach (var columna in columnas)
            {
                columnaInsertar = new Dictionary<string, object>();
                columnaInsertar.Add("CodDepuracionColumna", columna.CodDepuracionColumna);
                columnaInsertar.Add("ValorActual", DBNull.Value);
                columnaInsertar.Add("ValorReportado", columna.ValorReportado);
                columnaInsertar.Add("Cambio", 1);
                columnasInsertar.Add(columnaInsertar);
            }

            try
            {
                Motor.BeginTransaction();

                // esActualizacion chooses an update of an existing employee row over an insert;
                // either way the state value 2 is written. Only the update call also passes 1 as
                // its last argument.
                if (esActualizacion)
                    _bdDepuracionEmpleado.ActualizarEmpleado(CodDepuracionProceso, CodDependencia, CodEmpleado, 2, ClasesGeneralesPrc.TextAString(observacionRector), 1);
                else
                    _bdDepuracionEmpleado.InsertarEmpleado(CodDepuracionProceso, CodDependencia, CodEmpleado, 2, ClasesGeneralesPrc.TextAString(observacionRector));

                // Column rows are inserted after the employee row within the same transaction, so
                // a failed column insert also undoes the employee write.
                _bdDepuracionEmpleado.InsertarEmpleadoColumna(CodDepuracionProceso, CodDependencia, CodEmpleado, columnasInsertar);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Accepts only numeric state text and stores it in CodDepuracionEstadoEmp for the write
        /// that follows.
        /// </summary>
        private void ValidarDatosValidacion(string codDepuracionEstadoEmp)
        {
            if (!Validar.EsNumero(codDepuracionEstadoEmp))
                throw new ApplicationException("El estado de depuración seleccionado no es válido");

            CodDepuracionEstadoEmp = Convert.ToDecimal(codDepuracionEstadoEmp);
        }

        /// <summary>
        /// Validates the common data first and then the state, so an invalid state is reported only
        /// after every column has passed.
        /// </summary>
        public void InsertarValidacion(string codDepuracionProceso, string codDependencia, string codEmpleado, List<DepuracionColumna> columnas, string codDepuracionEstadoEmp, string observacionRector)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "I");

            ValidarDatos(codDepuracionProceso, codDependencia, codEmpleado, columnas);
            ValidarDatosValidacion(codDepuracionEstadoEmp);

            var columnasInsertar = new List<Dictionary<string, object>>();
            Dictionary<string, object> columnaInsertar;
            foreach (var columna in columnas)
            {
                columnaInsertar = new Dictionary<string, object>();
                columnaInsertar.Add("CodDepuracionColumna", columna.CodDepuracionColumna);
                columnaInsertar.Add("ValorActual", columna.ValorActual);
                columnaInsertar.Add("ValorReportado", columna.ValorReportado);
                // Cambio is 1 when the two strings differ by ordinal comparison. For example,
                // "ana" against "ANA" gives 1, and equal strings give 0.
                columnaInsertar.Add("Cambio", columna.ValorActual != columna.ValorReportado ? 1 : 0);
                columnasInsertar.Add(columnaInsertar);
            }

            try
            {
                Motor.BeginTransaction();

                // Writes the chosen state from the validated property, followed by the column
                // rows, in one transaction.
                _bdDepuracionEmpleado.ActualizarEmpleado(CodDepuracionProceso, CodDependencia, CodEmpleado, CodDepuracionEstadoEmp, ClasesGeneralesPrc.TextAString(observacionRector), 1);

                _bdDepuracionEmpleado.InsertarEmpleadoColumna(CodDepuracionProceso, CodDependencia, CodEmpleado, columnasInsertar);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Same as the previous overload, but limits the column rows to the objects of one
        /// validation step and marks that step as executed.
        /// </summary>
        public void InsertarValidacion(string codDepuracionProceso, string codDependencia, string codEmpleado, List<DepuracionColumna> columnas, string codDepuracionEstadoEmp, string observacionRector, string codPasoValidacion)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "I");

            ValidarDatos(codDepuracionProceso, codDependencia, codEmpleado, columnas);
            ValidarDatosValidacion(codDepuracionEstadoEmp);

            // The step must be numeric before it is mapped; the mapping happens before the
            // transaction opens, so an unsupported step writes nothing.
            if (!Validar.EsNumero(codPasoValidacion))
                throw new ApplicationException("El paso de validación no es válido");

            var columnasInsertar = new List<Dictionary<string, object>>();
            Dictionary<string, object> columnaInsertar;
            foreach (var columna in columnas)
            {
                columnaInsertar = new Dictionary<string, object>();
                columnaInsertar.Add("CodDepuracionColumna", columna.CodDepuracionColumna);
                columnaInsertar.Add("ValorActual", columna.ValorActual);
                columnaInsertar.Add("ValorReportado", columna.ValorReportado);
                columnaInsertar.Add("Cambio", columna.ValorActual != columna.ValorReportado ? 1 : 0);
                columnasInsertar.Add(columnaInsertar);
            }

            var objetos = new List<string>();
            // Step 2 maps to EMPLEADO, and step 4 maps to both VINCULACION and VINCULACIONDET. Any
            // other value, for example 3, throws. The decimal is cast to int before the
            // comparison, which drops any fractional part.
            if ((int)Convert.ToDecimal(codPasoValidacion) == 2) // Datos personas
            {
                objetos.Add("EMPLEADO");
            }
            else if ((int)Convert.ToDecimal(codPasoValidacion) == 4) // Vinculación
            {
                objetos.Add("VINCULACION");
                objetos.Add("VINCULACIONDET");
            }
            else
                throw new ApplicationException("Paso de validación no soportado");

            try
            {
                Motor.BeginTransaction();

                _bdDepuracionEmpleado.ActualizarEmpleado(CodDepuracionProceso, CodDependencia, CodEmpleado, CodDepuracionEstadoEmp, ClasesGeneralesPrc.TextAString(observacionRector), 1);

                _bdDepuracionEmpleado.InsertarEmpleadoColumna(CodDepuracionProceso, CodDependencia, CodEmpleado, columnasInsertar, objetos);

                // Writes step 1 before the specific step. EditarFamiliar,
                // EditarVinculacionDetHistoria and the public ActualizarEmpleadoPasoValidacion
                // follow the same order.
                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 1);

                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, Convert.ToDecimal(codPasoValidacion));

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Works like ValidarDatos but has no column list. It also requires a numeric reason,
        /// stored in CodDepuracionEstadoMotivo.
        /// </summary>
        private void ValidarDatosInexistente(string codDepuracionProceso, string codDependencia, string codEmpleado, string codDepuracionEstadoMotivo, bool motivoOtrosVisible, string motivoOtros)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");

            CodDepuracionProceso = codDepuracionProceso;

            if (string.IsNullOrEmpty(codDependencia))
                throw new ApplicationException("El código de dependencia no es válido");

            CodDependencia = codDependencia;

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");

            CodEmpleado = Convert.ToDecimal(codEmpleado);

            if (!Validar.EsNumero(codDepuracionEstadoMotivo))
                throw new ApplicationException("El motivo seleccionado no es válido");

            CodDepuracionEstadoMotivo = Convert.ToDecimal(codDepuracionEstadoMotivo);

            // The free-text reason is required only when the "other" field is visible; otherwise
            // an empty motivoOtros is accepted.
            if (motivoOtrosVisible && string.IsNullOrEmpty(motivoOtros))
                throw new ApplicationException("El motivo otros debe ir acompañado de la descripción");
        }

        /// <summary>
        /// Writes state 3, the chosen reason, the optional free text and 1 in a single call,
        /// without opening a transaction here.
        /// </summary>
        public void ActualizarInexistente(string codDepuracionProceso, string codDependencia, string codEmpleado, string codDepuracionEstadoMotivo, bool motivoOtrosVisible, string motivoOtros, string observacionRector)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            ValidarDatosInexistente(codDepuracionProceso, codDependencia, codEmpleado, codDepuracionEstadoMotivo, motivoOtrosVisible, motivoOtros);

            _bdDepuracionEmpleado.ActualizarInexistente(CodDepuracionProceso, CodDependencia, CodEmpleado, 3, CodDepuracionEstadoMotivo, ClasesGeneralesPrc.TextAString(motivoOtros), 1, ClasesGeneralesPrc.TextAString(observacionRector));
        }

        /// <summary>
        /// Records an edited family member as column rows under a new consecutive. It then marks
        /// step 1 and step 3; ReportarEmpleado later checks step 3 before running its family rules.
        /// </summary>
        public void EditarFamiliar(string codDepuracionProceso, string codDependencia, string codEmpleado, string consecutivo, List<DepuracionColumna> columnas, string consecutivoRef)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            ValidarDatos(codDepuracionProceso, codDependencia, codEmpleado, columnas);

            // Only the edited record's consecutive is checked here; consecutivoRef is converted
            // later with TextADecimal and is not checked first.
            if (!Validar.EsNumero(consecutivo))
                throw new ApplicationException("El consecutivo del registro seleccionado no es válido");

            var columnasInsertar = new List<Dictionary<string, object>>();
            Dictionary<string, object> columnaInsertar;
            foreach (var columna in columnas)
            {
                columnaInsertar = new Dictionary<string, object>();
                columnaInsertar.Add("CodDepuracionColumna", columna.CodDepuracionColumna);
                columnaInsertar.Add("ValorActual", columna.ValorActual);
                columnaInsertar.Add("ValorReportado", columna.ValorReportado);
                columnaInsertar.Add("Cambio", columna.ValorActual != columna.ValorReportado ? 1 : 0);
                // Every column row carries the same reference consecutive, so all rows of one edit
                // point at the same family record.
                columnaInsertar.Add("ConsecutivoRef", ClasesGeneralesPrc.TextADecimal(consecutivoRef));
                columnasInsertar.Add(columnaInsertar);
            }

            decimal consecutivoDecimal = Convert.ToDecimal(consecutivo);
            // The next consecutive is the stored maximum plus one. For example, a maximum of 4
            // gives 5. It is read before the transaction opens.
            decimal proximoConsecutivo = _bdDepuracionEmpleado.ObtenerMaxConsecutivoFamiliarColumna(CodDepuracionProceso, CodDependencia, CodEmpleado) + 1;

            try
            {
                Motor.BeginTransaction();

                _bdDepuracionEmpleado.EditarFamiliarColumna(CodDepuracionProceso, CodDependencia, CodEmpleado, consecutivoDecimal, proximoConsecutivo, columnasInsertar);

                // Marks step 1 and then step 3 inside the same transaction as the column edit, so
                // both are rolled back if either fails.
                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 1);

                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 3);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Works like EditarFamiliar for a link-history detail, but both link references must be
        /// numeric, and the step written is 5.
        /// </summary>
        public void EditarVinculacionDetHistoria(string codDepuracionProceso, string codDependencia, string codEmpleado, string consecutivo, List<DepuracionColumna> columnas, string numVinculacionRef, string vinculacionDetRef)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            ValidarDatos(codDepuracionProceso, codDependencia, codEmpleado, columnas);

            if (!Validar.EsNumero(consecutivo))
                throw new ApplicationException("El consecutivo del registro seleccionado no es válido");

            // Both references are checked before any row is built, because Convert.ToDecimal below
            // would otherwise throw on non-numeric text.
            if (!Validar.EsNumero(numVinculacionRef))
                throw new ApplicationException("El número de vinculación no es válido");

            if (!Validar.EsNumero(vinculacionDetRef))
                throw new ApplicationException("El número de vinculación detalle no es válido");

            var columnasInsertar = new List<Dictionary<string, object>>();
            Dictionary<string, object> columnaInsertar;
            foreach (var columna in columnas)
            {
                columnaInsertar = new Dictionary<string, object>();
                columnaInsertar.Add("CodDepuracionColumna", columna.CodDepuracionColumna);
                columnaInsertar.Add("ValorActual", columna.ValorActual);
                columnaInsertar.Add("ValorReportado", columna.ValorReportado);
                columnaInsertar.Add("Cambio", columna.ValorActual != columna.ValorReportado ? 1 : 0);
                columnaInsertar.Add("NumVinculacionRef", Convert.ToDecimal(numVinculacionRef));
                columnaInsertar.Add("VinculacionDetRef", Convert.ToDecimal(vinculacionDetRef));
                columnasInsertar.Add(columnaInsertar);
            }

            decimal consecutivoDecimal = Convert.ToDecimal(consecutivo);
            // Uses the same maximum-plus-one rule as EditarFamiliar, here over the link-detail
            // column rows.
            decimal proximoConsecutivo = _bdDepuracionEmpleado.ObtenerMaxConsecutivoVinculacionDetColumna(CodDepuracionProceso, CodDependencia, CodEmpleado) + 1;

            try
            {
                Motor.BeginTransaction();

                _bdDepuracionEmpleado.EditarVinculacionDetColumna(CodDepuracionProceso, CodDependencia, CodEmpleado, consecutivoDecimal, proximoConsecutivo, columnasInsertar);

                // Marks step 1 and then step 5 in the same transaction as the edit.
                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 1);

                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 5);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Lets callers mark a step directly. It validates the process and employee, stores both in
        /// the properties, and writes step 1 followed by the enum value cast to decimal.
        /// </summary>
        public void ActualizarEmpleadoPasoValidacion(string codDepuracionProceso, string codEmpleado, EnumPasoValidacion enumPasoValidacion)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");

            CodDepuracionProceso = codDepuracionProceso;

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");

            CodEmpleado = Convert.ToDecimal(codEmpleado);

            try
            {
                Motor.BeginTransaction();

                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, 1);

                _bdDepuracionEmpleado.ActualizarEmpleadoPasoValidacion(CodDepuracionProceso, CodEmpleado, (decimal)enumPasoValidacion);

                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Forwards the deletion with no permission check, validation or transaction of its own.
        /// </summary>
        public void EliminarFamiliarColumna(string codDepuracionProceso, string codDependencia, decimal codEmpleado, decimal consecutivo)
        {
            _bdDepuracionEmpleado.EliminarFamiliarColumna(codDepuracionProceso, codDependencia, codEmpleado, consecutivo);
        }

        #endregion Actualizar

        #region Obtener colunas por objeto

        /// <summary>
        /// Shows column definitions for a new entry with MostrarActual off, because no current
        /// values exist yet.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasNuevo()
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasNuevo();

            return ValoresAListaDepuracionColumna(columnas, false);
        }

        /// <summary>
        /// Uses the same query as ObtenerColumnasValidarExistente, but turns MostrarActual off.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasNuevoExistente(string codDepuracionProceso, decimal codEmpleado)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasValidarExistente(codDepuracionProceso, codEmpleado);

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, false);

            return depuracionColumna;
        }

        /// <summary>
        /// Builds the validation column list and fills each column's current value from the
        /// employee, link or link-detail data of the selected employee.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasValidar(string codDepuracionProceso, string codDependencia, decimal codEmpleado)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            // Loads the employee record into the properties; the CodEmpleado, NumVinculacion and
            // VinculacionDet values read below come from this call. If no single row matched,
            // those properties keep earlier values.
            SeleccionarSimple(codDepuracionProceso, codDependencia, codEmpleado);

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasValidar(codDepuracionProceso);

            var valoresEmpleado = _bdDepuracionEmpleado.ObtenerValoresEmpleado(CodEmpleado);
            var valoresVinculacion = _bdDepuracionEmpleado.ObtenerValoresVinculacion(NumVinculacion);
            var valoresVinculacionDet = _bdDepuracionEmpleado.ObtenerValoresVinculacionDet(NumVinculacion, VinculacionDet);

            // Current values from the query rows are set first; the loop below overwrites them
            // only where the source dictionary has the column.
            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            foreach (var objeto in depuracionColumna)
            {
                // Lookups use upper-cased object and column names, so a value is found only when
                // the dictionary key is in that form. Columns of any other object keep the value
                // from their query row.
                switch (objeto.Objeto.ToUpperInvariant())
                {
                    case "EMPLEADO":
                        if (valoresEmpleado.ContainsKey(objeto.Columna.ToUpperInvariant()))
                            objeto.ValorActual = valoresEmpleado[objeto.Columna.ToUpperInvariant()];
                        break;

                    case "VINCULACION":
                        if (valoresVinculacion.ContainsKey(objeto.Columna.ToUpperInvariant()))
                            objeto.ValorActual = valoresVinculacion[objeto.Columna.ToUpperInvariant()];
                        break;

                    case "VINCULACIONDET":
                        if (valoresVinculacionDet.ContainsKey(objeto.Columna.ToUpperInvariant()))
                            objeto.ValorActual = valoresVinculacionDet[objeto.Columna.ToUpperInvariant()];
                        break;
                }
            }

            return depuracionColumna;
        }

        /// <summary>
        /// Filters the full validation list down to the requested objects. The object names are
        /// compared case-insensitively through ToUpperInvariant.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasValidar(string codDepuracionProceso, string codDependencia, decimal codEmpleado, EnumDepuracionColumnaObjeto[] enumDepuracionColumnaObjeto)
        {
            var depuracionColumna = ObtenerColumnasValidar(codDepuracionProceso, codDependencia, codEmpleado);

            // Each enum value becomes its upper-cased name; for example,
            // EnumDepuracionColumnaObjeto.Familiar becomes "FAMILIAR".
            IEnumerable<string> listaObjetos = enumDepuracionColumnaObjeto.Select(x => Enum.GetName(typeof(EnumDepuracionColumnaObjeto), x).ToUpperInvariant());

            return depuracionColumna.Where(x => listaObjetos.Contains(x.Objeto.ToUpperInvariant())).ToList();
        }

        /// <summary>
        /// Forwards to the data object with no permission check.
        /// </summary>
        public Dictionary<string, string> ObtenerValoresEmpleado(decimal codEmpleado)
        {
            return _bdDepuracionEmpleado.ObtenerValoresEmpleado(codEmpleado);
        }

        /// <summary>
        /// Returns stored validation columns with MostrarActual on; the overload below filters them
        /// by object in the same way as ObtenerColumnasValidar.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasValidarExistente(string codDepuracionProceso, decimal codEmpleado)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasValidarExistente(codDepuracionProceso, codEmpleado);

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            return depuracionColumna;
        }

        public List<DepuracionColumna> ObtenerColumnasValidarExistente(string codDepuracionProceso, decimal codEmpleado, EnumDepuracionColumnaObjeto[] enumDepuracionColumnaObjeto)
        {
            var depuracionColumna = ObtenerColumnasValidarExistente(codDepuracionProceso, codEmpleado);

            IEnumerable<string> listaObjetos = enumDepuracionColumnaObjeto.Select(x => Enum.GetName(typeof(EnumDepuracionColumnaObjeto), x).ToUpperInvariant());

            return depuracionColumna.Where(x => listaObjetos.Contains(x.Objeto.ToUpperInvariant())).ToList();
        }

        /// <summary>
        /// Loads the definitions of the Familiar object by its enum name and turns MostrarActual
        /// off for a new family member.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasFamiliarNuevo()
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasXObjeto(Enum.GetName(typeof(EnumDepuracionColumnaObjeto), EnumDepuracionColumnaObjeto.Familiar));

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, false);

            return depuracionColumna;
        }

        /// <summary>
        /// Loads the Familiar definitions and overwrites each current value with the stored value
        /// of the family record given by the employee and consecutive, matched on the upper-cased
        /// column name.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasFamiliar(decimal codEmpleado, decimal consecutivo)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasXObjeto(Enum.GetName(typeof(EnumDepuracionColumnaObjeto), EnumDepuracionColumnaObjeto.Familiar));

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            var valoresFamiliar = _bdDepuracionEmpleado.ObtenerValoresFamiliar(codEmpleado, consecutivo);

            foreach (var objeto in depuracionColumna)
            {
                if (valoresFamiliar.ContainsKey(objeto.Columna.ToUpperInvariant()))
                    objeto.ValorActual = valoresFamiliar[objeto.Columna.ToUpperInvariant()];
            }

            return depuracionColumna;
        }

        /// <summary>
        /// Reads previously edited family columns directly, so the current values come from the
        /// query itself, not from a separate lookup.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasFamiliarEditado(string codDepuracionProceso, decimal codEmpleado, decimal consecutivo)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasFamiliarEditado(codDepuracionProceso, codEmpleado, consecutivo);

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            return depuracionColumna;
        }

        /// <summary>
        /// Fills current values from the link-detail record given by the two numbers, using the
        /// same upper-cased key match as the family version.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasVinculacionDetHistoria(decimal numVinculacion, decimal vinculacionDet)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasXObjeto(Enum.GetName(typeof(EnumDepuracionColumnaObjeto), EnumDepuracionColumnaObjeto.VinculacionDetHistoria));

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            var valoresFamiliar = _bdDepuracionEmpleado.ObtenerValoresVinculacionDet(numVinculacion, vinculacionDet);

            foreach (var objeto in depuracionColumna)
            {
                if (valoresFamiliar.ContainsKey(objeto.Columna.ToUpperInvariant()))
                    objeto.ValorActual = valoresFamiliar[objeto.Columna.ToUpperInvariant()];
            }

            return depuracionColumna;
        }

        /// <summary>
        /// Reads previously edited link-history columns with MostrarActual on; no separate value
        /// lookup is made.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnasVinculacionDetHistoriaEditado(string codDepuracionProceso, decimal codEmpleado, decimal consecutivo)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "S");

            var columnas = _bdDepuracionEmpleado.ObtenerColumnasVinculacionDetHistoriaEditado(codDepuracionProceso, codEmpleado, consecutivo);

            var depuracionColumna = ValoresAListaDepuracionColumna(columnas, true);

            return depuracionColumna;
        }

        #endregion Obtener colunas por objeto

        /// <summary>
        /// Turns the data rows into DepuracionColumna objects. Each row must contain every key read
        /// below, and CodDepuracionColumna must be a boxed decimal, or the cast fails.
        /// </summary>
        private List<DepuracionColumna> ValoresAListaDepuracionColumna(List<Dictionary<string, object>> columnas, bool mostrarActual)
        {
            var lista = new List<DepuracionColumna>();

            foreach (var fila in columnas)
            {
                // EsObligatoria goes through Convert.ToInt32, so any non-zero value means
                // required. Text fields use ToString, so a DBNull becomes an empty string.
                lista.Add(new DepuracionColumna()
                {
                    CodDepuracionColumna = (decimal)fila["CodDepuracionColumna"],
                    Objeto = fila["Objeto"].ToString(),
                    Columna = fila["Columna"].ToString(),
                    Etiqueta = fila["Etiqueta"].ToString(),
                    ColumnaControl = new DepuracionColumnaControl()
                    {
                        Control = ObtenerColumnaControl(fila["Control"].ToString()),
                        Tabla = fila["ControlTabla"].ToString(),
                        ColumnaID = fila["ControlColumnaID"].ToString(),
                        ColumnaDescripcion = fila["ControlColumnaDescripcion"].ToString()
                    },
                    EsObligatoria = Convert.ToBoolean(Convert.ToInt32(fila["EsObligatoria"])),
                    MostrarActual = mostrarActual,
                    ValorActual = fila["ValorActual"].ToString(),
                    ValorReportado = fila["ValorReportado"].ToString()
                });
            }

            return lista;
        }

        /// <summary>
        /// Maps the single-letter control code to a control type. Matching is case-sensitive, and
        /// any other code, including lowercase letters or null, falls back to Texto.
        /// </summary>
        private EnumDepuracionColumnaControl ObtenerColumnaControl(string control)
        {
            switch (control)
            {
                case "T":
                    return EnumDepuracionColumnaControl.Texto;
                case "F":
                    return EnumDepuracionColumnaControl.Fecha;
                case "L":
                    return EnumDepuracionColumnaControl.Lista;
                case "B":
                    return EnumDepuracionColumnaControl.Boton;
                case "C":
                    return EnumDepuracionColumnaControl.Check;
                default:
                    return EnumDepuracionColumnaControl.Texto;
            }
        }

        /// <summary>
        /// Reads the options value of one reason by formatting the code into the SQL text and
        /// converting the scalar result to int.
        /// </summary>
        public int ObtenerEstadoMotivoOpciones(decimal codEstadoMotivo)
        {
            return Convert.ToInt32(Motor.LeerEscalar(string.Format("SELECT opciones FROM DepuracionEstadoMotivo_TPP WHERE coddepuracionestadomotivo = {0}", codEstadoMotivo), 0));
        }

        /// <summary>
        /// Stores the process, dependency, employee and final state in that order as each passes;
        /// the observation text is not checked.
        /// </summary>
        private void ValidarDatosRevision(string codDepuracionProceso, string codDependencia, string codEmpleado, string codEstadoEmpFinal, string observacionInconsistencias)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");

            CodDepuracionProceso = codDepuracionProceso;

            if (string.IsNullOrEmpty(codDependencia))
                throw new ApplicationException("El código de dependencia no es válido");

            CodDependencia = codDependencia;

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");

            CodEmpleado = Convert.ToDecimal(codEmpleado);

            if (!Validar.EsNumero(codEstadoEmpFinal))
                throw new ApplicationException("El estado seleccionado no es válido");

            CodEstadoEmpFinal = Convert.ToDecimal(codEstadoEmpFinal);
        }

        /// <summary>
        /// Validates first, then writes the final state and observation in a single call without a
        /// transaction.
        /// </summary>
        public void ActualizarRevision(string codDepuracionProceso, string codDependencia, string codEmpleado, string codEstadoEmpFinal, string observacionInconsistencias)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            // Validar datos
            ValidarDatosRevision(codDepuracionProceso, codDependencia, codEmpleado, codEstadoEmpFinal, observacionInconsistencias);

            // The last argument is 1 only when the final state is 6; any other state passes -1.
            if (CodEstadoEmpFinal == 6)
                _bdDepuracionEmpleado.ActualizarRevision(CodDepuracionProceso, CodDependencia, CodEmpleado, CodEstadoEmpFinal, ClasesGeneralesPrc.TextAString(observacionInconsistencias), 1);
            else
                _bdDepuracionEmpleado.ActualizarRevision(CodDepuracionProceso, CodDependencia, CodEmpleado, CodEstadoEmpFinal, ClasesGeneralesPrc.TextAString(observacionInconsistencias), -1);
        }

        /// <summary>
        /// Returns the employee's validation steps, first creating them from the process's step
        /// list if the employee has none yet.
        /// </summary>
        public List<PasoValidacion> ObtenerEmpleadoPasosValidacion(string codDepuracionProceso, decimal codEmpleado)
        {
            bool existe = _bdDepuracionEmpleado.ExisteEmpleadoPasoValidacion(codDepuracionProceso, codEmpleado);

            // Seeding happens only once per employee and process; later calls find the rows and
            // skip straight to the read.
            if (!existe)
            {
                var pasosValidacion = _bdDepuracionEmpleado.ObtenerPasosValidacion(codDepuracionProceso);

                _bdDepuracionEmpleado.InsertarEmpleadoPasoValidacion(codDepuracionProceso, codEmpleado, pasosValidacion);
            }

            var dataRows = _bdDepuracionEmpleado.ObtenerEmpleadoPasosValidacion(codDepuracionProceso, codEmpleado);

            var lista = new List<PasoValidacion>();
            // CodPasoValidacion and Orden are unboxed as decimal, so those columns must come back
            // as decimals; Ejecutado becomes true for any non-zero value.
            foreach (var fila in dataRows)
            {
                lista.Add(new PasoValidacion()
                {
                    CodPasoValidacion = (decimal)fila["CodPasoValidacion"],
                    PasoValidacionDescripcion = fila["PasoValidacion"].ToString(),
                    Texto = fila["Texto"].ToString(),
                    Orden = (decimal)fila["Orden"],
                    Ejecutado = Convert.ToBoolean(Convert.ToInt32(fila["Ejecutado"])),
                });
            }

            return lista;
        }

        /// <summary>
        /// Runs the checks below in order and stops at the first failure; only after all of them
        /// pass is the final state written, without a transaction.
        /// </summary>
        public void ReportarEmpleado(string codDepuracionProceso, string codDependencia, decimal codEmpleado, string observaciones, bool confirmado)
        {
            // The confirmation check comes before the permission check, so an unconfirmed call
            // fails without reaching Permiso.
            if (!confirmado)
                throw new ApplicationException("Debe confirmar la información en el cuadro de verificación");

            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            // Validar pasos ejecutados
            bool pendientes = _bdDepuracionEmpleado.ExistePasoValidacionPendiente(codDepuracionProceso, codEmpleado, 9);
            // Stops the report if any validation step is still pending, as checked with the value
            // 9.
            if (pendientes)
                throw new ApplicationException("No se puede reportar el proceso. No se han ejecutado todos los pasos");

            // Validar familiar
            bool esPasoFamiliar = _bdDepuracionEmpleado.ExistePasoValidacion(codDepuracionProceso, 3);
            // The family rules apply only when the process includes step 3, the step that
            // EditarFamiliar marks.
            if (esPasoFamiliar)
            {
                // Reads the configured relationship codes as comma-separated text; empty entries
                // are dropped. For example, "3,,5" gives ["3","5"], and an unset value gives an
                // empty list.
                var codParentescosObligatorios = Motor.LeerConfiguracion(6174, string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Every configured code must be numeric, or a configuration error is thrown; only
                // the number of results is used below.
                var parentescosObligatorios = ObtenerParentescosObligatorios(codParentescosObligatorios);

                // With no configured relationships, the emergency-contact and tax-dependent checks
                // are skipped entirely.
                if (parentescosObligatorios.Count > 0)
                {
                    // ****** Validaciones Familiar ******
                    _bdDepuracionEmpleado.CargarFiltroFamiliar(codDepuracionProceso, codEmpleado);

                    // Validar parentesto contacto de emergencia
                    var filasFamiliar = _bdDepuracionEmpleado.FiltroFamiliarDataTable.AsEnumerable();
                    // At least one loaded family row must have ContactoEmergencia equal to "S";
                    // the comparison is exact and case-sensitive.
                    if (!filasFamiliar.Any(x => x["ContactoEmergencia"].ToString() == "S"))
                        throw new ApplicationException("No se ha indicado a ningún familiar que sea Contacto de Emergencia");

                    // Porgrama para reviar si el mismo empleado ya cuanta con un dependiente tributario
                    decimal esdienteTributario = _bdDepuracionEmpleado.ValidarDependienteTributarioFamiliar(codEmpleado, codDepuracionProceso);
                    // The report fails when the value returned for this employee and process is 2
                    // or more; 0 or 1 passes.
                    if (esdienteTributario >= 2)
                        throw new ApplicationException("El empleado ya cuenta con un dependiente tributario.");
                }
            }

            // Determina estado final
            EnumDepuracionEstadoEmpleado estadoFinal = _bdDepuracionEmpleado.EsProcesoValidacionConCambios(codDepuracionProceso, codEmpleado) ? EnumDepuracionEstadoEmpleado.Reportado_Con_Novedades : EnumDepuracionEstadoEmpleado.Reportado_Sin_Novedades;

            // The state becomes Reportado_Con_Novedades when the validation recorded changes and
            // Reportado_Sin_Novedades otherwise; the observation is saved with it.
            _bdDepuracionEmpleado.ActualizarEmpleado(codDepuracionProceso, codDependencia, codEmpleado, (decimal)estadoFinal, ClasesGeneralesPrc.TextAString(observaciones), 1);
        }

        /// <summary>
        /// Stores the process, dependency, employee and final state in that order; the observation
        /// text is not checked.
        /// </summary>
        private void ValidarDatosValidacionEmpleado(string codDepuracionProceso, string codDependencia, string codEmpleado, string observacionesEntidad, string codEstadoEmpFinal)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");

            CodDepuracionProceso = codDepuracionProceso;

            if (string.IsNullOrEmpty(codDependencia))
                throw new ApplicationException("El código de dependencia no es válido");

            CodDependencia = codDependencia;

            if (!Validar.EsNumero(codEmpleado))
                throw new ApplicationException("El código de empleado no es válido");

            CodEmpleado = Convert.ToDecimal(codEmpleado);

            if (!Validar.EsNumero(codEstadoEmpFinal))
                throw new ApplicationException("El estado seleccionado no es válido");

            CodEstadoEmpFinal = Convert.ToDecimal(codEstadoEmpFinal);
        }

        /// <summary>
        /// Validates and then writes the observation and final state through the five-argument
        /// ActualizarEmpleado overload, without a transaction.
        /// </summary>
        public void ReportarValidacionEmpleado(string codDepuracionProceso, string codDependencia, string codEmpleado, string observacionesEntidad, string codEstadoEmpFinal)
        {
            if (!_esHumanoEL) Motor.Seguridad.Permiso("DepuracionEmpleado", "U");

            ValidarDatosValidacionEmpleado(codDepuracionProceso, codDependencia, codEmpleado, observacionesEntidad, codEstadoEmpFinal);

            // In this overload, the observation comes before the state, unlike the six-argument
            // calls used elsewhere.
            _bdDepuracionEmpleado.ActualizarEmpleado(CodDepuracionProceso, CodDependencia, CodEmpleado, ClasesGeneralesPrc.TextAString(observacionesEntidad), CodEstadoEmpFinal);
        }

        /// <summary>
        /// Converts each configured code to its relationship value. The first non-numeric entry
        /// throws an error that names configuration 6174.
        /// </summary>
        private List<string> ObtenerParentescosObligatorios(List<string> codParentescosObligatorios)
        {
            var parentescosObligatorios = new List<string>();

            foreach (var codParentescoObligatorio in codParentescosObligatorios)
            {
                if (!Validar.EsNumero(codParentescoObligatorio))
                    throw new ApplicationException(string.Format("Error en la configuracion de parentescos obligatorios. Configuración: {0}", 6174));

                parentescosObligatorios.Add(_bdDepuracionEmpleado.ObtenerParentesco(Convert.ToDecimal(codParentescoObligatorio)));
            }

            return parentescosObligatorios;
        }

        #region Importación archivo

        /// <summary>
        /// Imports one delimited record. Field 0 is the operation, 1 the process, 2 the employee, 3
        /// the consecutive and 4 the reference consecutive, and the fields from 5 onward are column
        /// values. A record either inserts or updates a family member.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            // A record whose only content is the XML reference for character 0 is rejected as an
            // empty line.
            if (PamamXML.Contains(@"<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");

            // A trailing character-0 reference is removed before deserialization, so the last
            // field does not carry it.
            if (PamamXML.Contains(@"&#x0;</Registro>"))
                PamamXML = PamamXML.Replace(@"&#x0;</Registro>", "</Registro>");

            // Deserializar parametros
            ParamProcesar paramProcesar = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);

            string[] arrCampos = null;
            try
            {
                // char.Parse succeeds only for a separator of exactly one character; a longer
                // separator throws and falls through to the catch.
                arrCampos = paramProcesar.Registro.Split(new char[] { char.Parse(paramProcesar.Separador) });
            }
            catch (Exception)
            {
                // Splits on any of the separator's characters. For example, ";|" splits "a;b|c"
                // into three fields.
                arrCampos = paramProcesar.Registro.Split(paramProcesar.Separador.ToCharArray());
            }

            // At least six fields are required: the five fixed fields and at least one column
            // value.
            if (arrCampos.GetUpperBound(0) == 0 || arrCampos.Length < 6)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            // Valores obligatorios
            if (arrCampos[0] != "I" && arrCampos[0] != "U")
                throw new ApplicationException("El primer campo debe indicar el tipo de operación (I ó U");
            // Stored in the field so that Valor can decide, during the same call, whether stored
            // values may fill in missing columns.
            _tipoOperacion = arrCampos[0];

            string codDepuracionProceso = arrCampos[1];

            if (!Validar.EsNumero(arrCampos[2]))
                throw new ApplicationException("El valor del campo CODEMPLEADO no es válido");
            // The employee code must be numeric before conversion, so Convert.ToDecimal is reached
            // only for accepted text.
            decimal codEmpleado = Convert.ToDecimal(arrCampos[2]);

            if (!Validar.EsNumero(arrCampos[3]))
                throw new ApplicationException("El valor del campo CONSECUTIVO no es válido");
            decimal consecutivo = Convert.ToDecimal(arrCampos[3]);

            // The reference consecutive must be numeric only for "U"; for "I" any text, including
            // an empty field, is accepted.
            if (_tipoOperacion == "U" && !Validar.EsNumero(arrCampos[4]))
                throw new ApplicationException("El valor de CONSECUTIVOREF es obligatorio para esta operación");
            string consecutivoRef = arrCampos[4];

            // Consultar información adicional del proceso
            var valores = _depuracionDependenciaPrc.CargarInfoActualizacionFamiliar(codDepuracionProceso, "", codEmpleado);

            // valores[0] is used below as the list of column names, indexed by field position.
            if (valores.Count == 0)
                throw new ApplicationException(string.Format("El empleado {0} del proceso {1} no esta revisado y marcado para que se le apliquen cambios", codEmpleado, codDepuracionProceso));

            // The record must have exactly as many fields as the layout, so a missing or extra
            // separator is rejected here.
            if (arrCampos.Length != valores[0].Count)
                throw new ApplicationException("La cantidad de campos no es la esperada con base a los campos de familiar asociados al proceso de depuración " + codDepuracionProceso);

            // Cargando lista campos reportados
            _valoresCargados = new Dictionary<string, string>();
            // The loop starts at 5 because the first five fields are fixed. For example, a layout
            // of 8 names maps fields 5, 6 and 7 to names 5, 6 and 7.
            int posicion = 5;
            while (posicion < valores[0].Count)
            {
                try
                {
                    _valoresCargados.Add(valores[0][posicion], arrCampos[posicion]);
                }
                catch (Exception)
                {
                    // Dictionary.Add throws when a column name repeats in the layout; that error
                    // is replaced with a message naming the repeated column.
                    throw new ApplicationException("El objeto " + valores[0][posicion] + " ya fue adicionado a la lista de depuración");
                }

                posicion++;
            }

            // Incluir o actualizar registro
            if (_tipoOperacion == "I")
            {
                // For an insert, any column that is absent from the import becomes an empty
                // string, because Valor uses stored values only for "U".
                _familiarPrc.Insertar(codEmpleado.ToString(), Valor("NUMDOC"), Valor("CODTIPODOCUMENTO"), Valor("FECHANACIMIENTO"), Valor("SUBSIDIO"), Valor("DEPENDENCIA"), Valor("CODPARENTESCO"), Valor("CODCIUDADNACIMIENTO"), Valor("TELEFONO"), Valor("DIRECCION"), Valor("GRUPOSANGUINEO"), Valor("CODCIUDADRESIDENCIA"), Valor("EMAIL"), Valor("NOMBRE1"), Valor("NOMBRE2"), Valor("APELLIDO1"), Valor("APELLIDO2"), Valor("CODCONCEPTOUPC"), Valor("CONTACTOEMERGENCIA"), Valor("DEPTRIBUTARIO"));
            }
            else
            {
                // Current values are read from the record given by the reference consecutive, the
                // same record passed to Actualizar. Valor falls back to these values only on "U".
                _valoresFamiliar = _bdDepuracionEmpleado.ObtenerValoresFamiliar(codEmpleado, Convert.ToDecimal(consecutivoRef));
                // For an update, columns absent from the import keep the stored values of the
                // reference record loaded just above.
                _familiarPrc.Actualizar(codEmpleado.ToString(), consecutivoRef.ToString(), Valor("NUMDOC"), Valor("CODTIPODOCUMENTO"), Valor("FECHANACIMIENTO"), Valor("SUBSIDIO"), Valor("DEPENDENCIA"), Valor("CODPARENTESCO"), Valor("CODCIUDADNACIMIENTO"), Valor("TELEFONO"), Valor("DIRECCION"), Valor("GRUPOSANGUINEO"), Valor("CODCIUDADRESIDENCIA"), Valor("EMAIL"), Valor("NOMBRE1"), Valor("NOMBRE2"), Valor("APELLIDO1"), Valor("APELLIDO2"), Valor("CODCONCEPTOUPC"), Valor("CONTACTOEMERGENCIA"), Valor("DEPTRIBUTARIO"));
            }
        }

        /// <summary>
        /// Resolves one column for the current import. The imported value comes first, then the
        /// stored family value on "U", and otherwise an empty string. Any non-empty result that
        /// parses exactly as yyyyMMdd is then rewritten as a short date in the current culture.
        /// </summary>
        private string Valor(string columna)
        {
            string valor = string.Empty;

            // Lookups use the upper-cased column name, so layout names from the dependency helper
            // must be upper-case to be found.
            if (_valoresCargados.ContainsKey(columna.ToUpperInvariant()))
                valor = _valoresCargados[columna.ToUpperInvariant()];
            else if (_tipoOperacion == "U")
            {
                if (_valoresFamiliar.ContainsKey(columna.ToUpperInvariant()))
                    valor = _valoresFamiliar[columna.ToUpperInvariant()];
                else
                    valor = string.Empty;
            }

            // Normalizar fecha
            try { if (!string.IsNullOrEmpty(valor)) valor = DateTime.ParseExact(valor, "yyyyMMdd", null).ToShortDateString(); } catch { }

            // The date conversion is tried on every column, so any eight-digit value that forms a
            // valid year, month and day is rewritten too; values that fail to parse are returned
            // unchanged.
            return valor;
        }

        #endregion Importación archivo

        #region Disposable

        /// <summary>
        /// When disposing is true, it disposes the three helpers this instance created in its
        /// constructors.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bdDepuracionEmpleado.Dispose();
                _depuracionDependenciaPrc.Dispose();
                _familiarPrc.Dispose();
            }

            // The references are cleared whether or not disposing is true, so no method that uses
            // the helpers can run afterwards.
            _bdDepuracionEmpleado = null;
            _depuracionDependenciaPrc = null;
            _familiarPrc = null;

            // The base class is disposed last, after the helpers that depend on its Motor.
            base.Dispose(disposing);
        }

        #endregion Disposable
    }
}
