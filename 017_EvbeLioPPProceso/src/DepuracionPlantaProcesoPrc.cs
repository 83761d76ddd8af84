/*
 * Business logic for one process record: its code, description, date window, type, emails,
 * messages, state, chosen columns and validation steps. It checks permissions, validates form
 * input and hands reads and writes to DepuracionPlantaProcesoBD, wrapping writes in Motor
 * transactions. Starting a process either runs EjecutarInicioProceso on a new thread after
 * creating a progress record, or queues a row carrying serialized parameters through
 * ProcesoEstadoBD. It also pivots per-employee rows into header-plus-record tables for export.
 * Procesar takes back one delimited line of such a file and updates the employee, laying the
 * file's values over the stored ones. Most methods first call SeleccionarSimple, because they then
 * read the public properties it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using System.Threading; 

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Both constructors build the same helper objects over the Motor passed to BasePrc and differ
    /// only in the security flag and user they pass on. Dispose releases most of these helpers.
    /// </summary>
    public class DepuracionPlantaProcesoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// When true, every Motor.Seguridad.Permiso check in this class is skipped. The same flag
        /// is passed to the BD object and to the helper processors.
        /// </summary>
        private bool _esHumanoEL { get; set; }
        /// <summary>
        /// User code handed to the BD object and to the helpers; it is -1 when the one-argument
        /// constructor is used.
        /// </summary>
        private decimal _usuario { get; set; }
        /// <summary>
        /// Set by the first ConfigurarInicioProceso overload from CodTipoProceso: 1 gives
        /// "Depuración" and any other value gives "Validación". EjecutarInicioProceso later puts it
        /// into its final status text.
        /// </summary>
        private string _procesoNombre { get; set; }

        /// <summary>
        /// Data access object. Its Seleccionar and CargarInfo calls fill DataTables that this class
        /// reads right after each call.
        /// </summary>
        private DepuracionPlantaProcesoBD _bdDepuracionPlantaProceso;
        private DepuracionDependenciaPrc _depuracionDependenciaPrc;
        private DepuracionEmpleadoPrc _depuracionEmpleadoPrc;
        private EmpleadoPrc _empleadoPrc;
        private ProcesoEstadoPrc _procesoEstadoPrc;
        /// <summary>
        /// Id of the progress record that every EstadoSet call updates. Either
        /// ConfigurarInicioProceso overload must set it before EjecutarInicioProceso runs.
        /// </summary>
        private long _codProcesoEstado;
        /// <summary>
        /// Process and dependency codes taken from the first two fields of the line being imported
        /// in Procesar.
        /// </summary>
        private string _codDepuracionProceso = "";
        private string _codDependencia = "";
        /// <summary>
        /// Stored values of the employee being imported, keyed by column name. Valor falls back to
        /// them.
        /// </summary>
        private Dictionary<string, string> _valoresEmpleado;
        /// <summary>
        /// Values from the imported line, keyed by the expected header name. Valor reads these
        /// before the stored values.
        /// </summary>
        private Dictionary<string, string> _valoresCargados;
        /// <summary>
        /// Employee code from the third field of the imported line.
        /// </summary>
        private decimal _codEmpleadoActualizar = 0;

        /// <summary>
        /// The public properties below are filled either from the stored record by Seleccionar or
        /// from validated input by ValidarCampos. Later steps read these properties, not the method
        /// arguments.
        /// </summary>
        public string CodDepuracionProceso { get; set; }
        public string DepuracionProceso { get; set; }
        public DateTime FechaCorte { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaReporte { get; set; }
        public DateTime FechaRevision { get; set; }
        public DateTime FechaCierre { get; set; }
        public decimal CodTipoProceso { get; set; }
        public string Correos { get; set; }
        public string EsRestrictivo { get; set; }
        public string MensajeInicial { get; set; }
        public string MensajeRestriccion { get; set; }
        public decimal CodDepuracionEstado { get; set; }
        /// <summary>
        /// True only when the last load returned exactly one row.
        /// </summary>
        public bool Existe { get; set; }

        /// <summary>
        /// Permission checks in this instance are enforced only when esHumanoEL is false.
        /// </summary>
        public DepuracionPlantaProcesoPrc(Motor MotorBD, bool esHumanoEL, decimal usuario) : 
            base(MotorBD)
        {
            _bdDepuracionPlantaProceso = new DepuracionPlantaProcesoBD(Motor, esHumanoEL, usuario);
            _esHumanoEL = esHumanoEL;
            _usuario = usuario;

            _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(Motor, esHumanoEL, usuario);
            _depuracionDependenciaPrc = new DepuracionDependenciaPrc(Motor, esHumanoEL, usuario);
            _empleadoPrc = new EmpleadoPrc(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// Builds an instance with checks enforced and user -1, passing both values on to the BD
        /// object and the helpers.
        /// </summary>
        public DepuracionPlantaProcesoPrc(Motor MotorBD) :
            base(MotorBD)
        {
            _esHumanoEL = false;
            _usuario = -1;
            _bdDepuracionPlantaProceso = new DepuracionPlantaProcesoBD(Motor, _esHumanoEL, _usuario);

            _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(Motor, _esHumanoEL, _usuario);
            _depuracionDependenciaPrc = new DepuracionDependenciaPrc(Motor, _esHumanoEL, _usuario);
            _empleadoPrc = new EmpleadoPrc(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// Requires the "S" permission. It then loads through the BD object's Seleccionar, which is
        /// a different call from the one SeleccionarSimple uses.
        /// </summary>
        public void Seleccionar(string codDepuracionProceso)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionPlantaProceso", "S");

            _bdDepuracionPlantaProceso.Seleccionar(codDepuracionProceso);
            Seleccionar();
        }

        /// <summary>
        /// Same copy step as Seleccionar but with no permission check. The internal flows
        /// (Eliminar, CerrarProceso, the start methods and the exports) load the record through
        /// this call.
        /// </summary>
        public void SeleccionarSimple(string codDepuracionProceso)
        {
            _bdDepuracionPlantaProceso.SeleccionarSimple(codDepuracionProceso);
            Seleccionar();
        }

        /// <summary>
        /// Copies the single loaded row into the properties. Nullable columns that are null leave
        /// their property unchanged, so a reused instance keeps the earlier values. When the table
        /// has zero rows or more than one, only Existe changes, to false, and every other property
        /// keeps its old value.
        /// </summary>
        private void Seleccionar()
        {
            DepuracionPlantaProcesoDs.DepuracionProceso_TPPDataTable DepuracionProcesoDataTable =
                (DepuracionPlantaProcesoDs.DepuracionProceso_TPPDataTable)_bdDepuracionPlantaProceso.DepuracionProcesoDataTable;
           
            if (DepuracionProcesoDataTable.Rows.Count == 1)
            {
                DepuracionPlantaProcesoDs.DepuracionProceso_TPPRow row =
                    (DepuracionPlantaProcesoDs.DepuracionProceso_TPPRow)DepuracionProcesoDataTable.Rows[0];

                CodDepuracionProceso = row.CodDepuracionProceso;
                DepuracionProceso = row.DepuracionProceso;
                FechaCorte = row.FechaCorte;
                if (!row.IsFechaInicioNull()) FechaInicio = row.FechaInicio;
                if (!row.IsFechaReporteNull()) FechaReporte = row.FechaReporte;
                if (!row.IsFechaRevisionNull()) FechaRevision = row.FechaRevision;
                if (!row.IsFechaCierreNull()) FechaCierre = row.FechaCierre;
                if (!row.IsCodTipoProcesoNull()) CodTipoProceso = row.CodTipoProceso;
                if (!row.IsCorreosNull()) Correos = row.Correos;
                if (!row.IsEsRestrictivoNull()) EsRestrictivo = row.EsRestrictivo;
                if (!row.IsMensajeInicialNull()) MensajeInicial = row.MensajeInicial;
                if (!row.IsMensajeRestriccionNull()) MensajeRestriccion = row.MensajeRestriccion;
                if (!row.IsCodDepuracionEstadoNull()) CodDepuracionEstado = row.CodDepuracionEstado;

                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Converts each text filter with ClasesGeneralesPrc (to string, DateTime or decimal)
        /// before passing it on. It returns the command unexecuted for the caller to run.
        /// </summary>
        public IDbCommand CargarFiltro(string codDepuracionProceso, string depuracionProceso, string fechaCorte, string fechaInicio, 
            string codDepuracionEstado, string codTipoProceso)
        {
            IDbCommand Vista = _bdDepuracionPlantaProceso.CargarFiltro(ClasesGeneralesPrc.TextAString(codDepuracionProceso), 
                ClasesGeneralesPrc.TextAString(depuracionProceso), ClasesGeneralesPrc.TextADateTime(fechaCorte), ClasesGeneralesPrc.TextADateTime(fechaInicio), 
                ClasesGeneralesPrc.TextADecimal(codDepuracionEstado), ClasesGeneralesPrc.TextADecimal(codTipoProceso));

            return Vista;
        }

        /// <summary>
        /// Checks the input in a fixed order and throws an ApplicationException with the first
        /// failure. Each property is set as soon as its field passes, so a failure leaves the
        /// earlier properties already overwritten. The date rules are FechaInicio ≤ FechaCorte ≤
        /// FechaCierre and FechaInicio ≤ FechaReporte ≤ FechaRevision ≤ FechaCierre, with equal
        /// values allowed. For example, inicio day 1, corte 40, reporte 60, revisión 75 and cierre
        /// 90 passes. With reporte 80 and revisión 75 the check fails at the revisión step.
        /// </summary>
        public void ValidarCampos(string codDepuracionProceso, string depuracionProceso, string fechaCorte,
            string fechaInicio, string fechaReporte, string fechaRevision, string fechaCierre, 
            string codTipoProceso, bool mensajesYCorreosVisible, string correos, bool esRestrictivo,
            string mensajeInicial, string mensajeRestriccion, string codDepuracionEstado,
            List<DepuracionColumna> columnasSeleccionadas, List<decimal> pasosSeleccionados)
        {
            if (string.IsNullOrEmpty(codDepuracionProceso))
                throw new ApplicationException("El código de proceso no es válido");
            CodDepuracionProceso = codDepuracionProceso;

            if (string.IsNullOrEmpty(depuracionProceso))
                throw new ApplicationException("La descripción del proceso no es válida");
            DepuracionProceso = depuracionProceso;

            if (!Validar.EsNumero(codTipoProceso))
                throw new ApplicationException("El tipo de proceso no es válido");
            CodTipoProceso = Convert.ToDecimal(codTipoProceso);

            if (!Validar.EsFecha(fechaInicio))
                throw new ApplicationException("La fecha inicial no es válida");
            FechaInicio = Fecha.ParseFecha(fechaInicio);
            
            if (!Validar.EsFecha(fechaCierre))
                throw new ApplicationException("La fecha final no es válida");
            FechaCierre = Fecha.ParseFecha(fechaCierre);
            

            // Strict comparison, so a one-day process where start equals end is accepted.
            if (FechaInicio > FechaCierre)
                throw new ApplicationException("La fecha inicial no puede ser mayor a la fecha final");

            if (!Validar.EsFecha(fechaCorte))
                throw new ApplicationException("La fecha de corte no es válida");
            FechaCorte = Fecha.ParseFecha(fechaCorte);
            
            // The cut date may equal either bound of the window.
            if (FechaCorte < FechaInicio || FechaCorte > FechaCierre)
                throw new ApplicationException("La fecha de corte debe estar dentro del rango de fechas inicial y final");

            if (!Validar.EsFecha(fechaReporte))
                throw new ApplicationException("La fecha reporte no es válida");
            FechaReporte = Fecha.ParseFecha(fechaReporte);

            if (!Validar.EsFecha(fechaReporte))
                throw new ApplicationException("La fecha reporte no es válida");

            if (FechaReporte < FechaInicio)
                throw new ApplicationException("La fecha inicial debe ser menor a la fecha reporte");

            if (!Validar.EsFecha(fechaRevision))
                throw new ApplicationException("La fecha revisión no es válida");
            FechaRevision = Fecha.ParseFecha(fechaRevision);

            if (FechaRevision < FechaReporte)
                throw new ApplicationException("La fecha reporte debe ser menor a la fecha revisión");

            if (FechaCierre < FechaRevision)
                throw new ApplicationException("La fecha revisión debe ser menor a la fecha final");

            if (mensajesYCorreosVisible)
            {
                if (string.IsNullOrEmpty(correos))
                    throw new ApplicationException("Las cuentas de correo no son válidas");
                
                var listaCorreos = correos.Split(';');

                bool ccorreoInvalida = listaCorreos.Where(x => !Validar.EsEmail(x)).Any();
                if (ccorreoInvalida)
                    throw new ApplicationException("Algunas cuentas de correo no son válidas");
                
            }

            if (!Validar.EsNumero(codDepuracionEstado))
                throw new ApplicationException("El estado del proceso no es válido");
            CodDepuracionEstado = Convert.ToDecimal(codDepuracionEstado);

            // At least one column is always required, whatever steps are chosen.
            if (columnasSeleccionadas.Count == 0)
                throw new ApplicationException("Debe seleccionar por lo menos un criterio para el proceso");

            //Si seleccionó pasos importantes de validación, valida que estén las columnas respectivas
            using (ClasesGeneralesPrc clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                int opcionesPaso;
                foreach (decimal paso in pasosSeleccionados)
                {
                    // Reads each chosen step's "opciones" bitmask from PasoValidacion_TPP. Bit 2
                    // requires an EMPLEADO column, bit 4 a VINCULACIONDET column and bit 8 a
                    // VINCULACIONDETHISTORIA column. For example, opciones 6 (2|4) requires both
                    // EMPLEADO and VINCULACIONDET columns, while opciones 0 requires none.
                    opcionesPaso = clasesPrc.ObtenerOpciones("PasoValidacion_TPP", "codpasovalidacion", paso, "opciones");

                    //Información personal
                    if ((opcionesPaso & 2) == 2)
                    {
                        if (!columnasSeleccionadas.Any(x => x.Objeto == "EMPLEADO"))
                            throw new ApplicationException("Debe seleccionar por lo menos un criterio de información personal");
                    }

                    //Información laboral
                    if ((opcionesPaso & 4) == 4)
                    {
                        if (!columnasSeleccionadas.Any(x => x.Objeto == "VINCULACIONDET"))
                            throw new ApplicationException("Debe seleccionar por lo menos un criterio de información laboral actual");
                    }

                    //Información laboral historia
                    if ((opcionesPaso & 8) == 8)
                    {
                        if (!columnasSeleccionadas.Any(x => x.Objeto == "VINCULACIONDETHISTORIA"))
                            throw new ApplicationException("Debe seleccionar por lo menos un criterio de información laboral historia");
                    }
                }
            }
        }

        /// <summary>
        /// Requires the "I" permission. It validates, refuses when ExisteProcesoEnCurso reports one
        /// for the same type, then inserts the record with its columns and steps in one
        /// transaction. The last parameter, DepuracionProceso, hides the property of the same name,
        /// so that argument is what the BD call's final parameter receives.
        /// </summary>
        public void Insertar(string codDepuracionProceso, string depuracionProceso, string fechaCorte,
            string fechaInicio, string fechaReporte, string fechaRevision, string fechaCierre, string codTipoProceso, 
            bool mensajesYCorreosVisible, string correos, bool esRestrictivo, string mensajeInicial,
            string mensajeRestriccion, string codDepuracionEstado, 
            List<DepuracionColumna> columnasSeleccionadas, List<decimal> pasosSeleccionados,String DepuracionProceso)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso(
                "DepuracionPlantaProceso", "I");

            ValidarCampos(codDepuracionProceso, depuracionProceso, fechaCorte, fechaInicio, fechaReporte, fechaRevision, fechaCierre,
                codTipoProceso, mensajesYCorreosVisible, correos, esRestrictivo, mensajeInicial, mensajeRestriccion, codDepuracionEstado,
                columnasSeleccionadas, pasosSeleccionados);

            // The BD layer receives the flag as "S" or "N", not as a bool.
            string restrictivo = esRestrictivo ? "S" : "N";

            // Only the column ids are stored with the process.
            List<decimal> codColumnas = columnasSeleccionadas.Select(x => x.CodDepuracionColumna).ToList();

            decimal periodico = 5;

            // This check runs before the transaction opens, so it is not part of the insert's
            // transaction.
            bool existeProceso = _bdDepuracionPlantaProceso.ExisteProcesoEnCurso(CodTipoProceso, periodico);

            if (existeProceso)
                throw new ApplicationException("No se puede crear el proceso, ya existe otro en curso del mismo tipo");

            try
            {
                Motor.BeginTransaction();

                // The code is upper-cased only here, on insert: "dp01" is stored as "DP01".
                // Actualizar passes the code exactly as typed.
                _bdDepuracionPlantaProceso.Insertar(CodDepuracionProceso.ToUpperInvariant(), depuracionProceso, FechaCorte, FechaInicio,
                    FechaReporte, FechaRevision, FechaCierre, CodTipoProceso, ClasesGeneralesPrc.TextAString(correos), restrictivo,
                    ClasesGeneralesPrc.TextAString(mensajeInicial), ClasesGeneralesPrc.TextAString(mensajeRestriccion),
                    CodDepuracionEstado, codColumnas, pasosSeleccionados, DepuracionProceso);

                Motor.CommitTransaction();
                
            }
            catch
            {
                // Rolls back only while a transaction is still open. The bare throw then rethrows
                // the original exception with its stack trace.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                throw;
            }
        }

        /// <summary>
        /// Requires the "U" permission, validates the input and rewrites the record with its
        /// columns and steps in one transaction. As in Insertar, the last parameter hides the
        /// DepuracionProceso property.
        /// </summary>
        public void Actualizar(string codDepuracionProceso, string depuracionProceso, string fechaCorte,
            string fechaInicio, string fechaReporte, string fechaRevision, string fechaCierre, string codTipoProceso, 
            bool mensajesYCorreosVisible, string correos, bool esRestrictivo, string mensajeInicial,
            string mensajeRestriccion, string codDepuracionEstado,
            List<DepuracionColumna> columnasSeleccionadas, List<decimal> pasosSeleccionados,String DepuracionProceso)
        {
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso(
                "DepuracionPlantaProceso", "U");
            

            ValidarCampos(codDepuracionProceso, depuracionProceso, fechaCorte, fechaInicio, fechaReporte, fechaRevision, fechaCierre,
                codTipoProceso, mensajesYCorreosVisible, correos, esRestrictivo, mensajeInicial, mensajeRestriccion, codDepuracionEstado,
                columnasSeleccionadas, pasosSeleccionados);

            // The state tested is the one just parsed from the input by ValidarCampos, not the
            // stored state.
            if (CodDepuracionEstado != 1)
                throw new ApplicationException("Solo se puede editar un proceso en estado registrado");

            string restrictivo = esRestrictivo ? "S" : "N";
            List<decimal> codColumnas = columnasSeleccionadas.Select(x => x.CodDepuracionColumna).ToList();

            try
            {
                Motor.BeginTransaction();

                _bdDepuracionPlantaProceso.Actualizar(CodDepuracionProceso, depuracionProceso, FechaCorte, FechaInicio,
                    FechaReporte, FechaRevision, FechaCierre, CodTipoProceso, ClasesGeneralesPrc.TextAString(correos), restrictivo,
                    ClasesGeneralesPrc.TextAString(mensajeInicial), ClasesGeneralesPrc.TextAString(mensajeRestriccion),
                    CodDepuracionEstado, codColumnas, pasosSeleccionados,DepuracionProceso);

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
        /// Requires the "D" permission. It loads the stored record and deletes it only when its
        /// state is 1. If no row is found, CodDepuracionEstado keeps its earlier value, which is 0
        /// on a fresh instance, so the call throws.
        /// </summary>
        public void Eliminar(string codDepuracionProceso)
        {
            
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionPlantaProceso", "D");

            

            SeleccionarSimple(codDepuracionProceso);

            if (CodDepuracionEstado != 1)
                throw new ApplicationException("Solo se puede eliminar un proceso en estado registrado");
            try
            {
                Motor.BeginTransaction();

                _bdDepuracionPlantaProceso.Eliminar(codDepuracionProceso);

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
        /// Configuration 6170 (default "N") picks the path. "N" creates a progress record and
        /// starts EjecutarInicioProceso on a new thread without waiting. Any other value only
        /// queues a progress row carrying XML parameters. Every exception, including a failed
        /// permission check, is caught and written to the progress record, so the caller never sees
        /// it.
        /// </summary>
        public void ConfigurarInicioProceso(string codDepuracionProceso)
        {
            try
            {
                bool procesoSincrono = Motor.LeerConfiguracion(6170, "N") == "N";
                if (!_esHumanoEL)
                    Motor.Seguridad.Permiso("DepuracionPlantaProceso", "E");

                SeleccionarSimple(codDepuracionProceso);
                // Type 1 is labelled "Depuración"; every other type is labelled "Validación".
                if (CodTipoProceso == 1)
                    _procesoNombre = "Depuración";
                else
                    _procesoNombre = "Validación";

                if (procesoSincrono)
                {
                    // Creates the progress record with code "DPI". Its id is kept for
                    // EjecutarInicioProceso and for the catch block below.
                    _codProcesoEstado = _procesoEstadoPrc.Nuevo("Iniciar Proceso " + _procesoNombre + ", Proceso = " + CodDepuracionProceso, "DPI");
                    _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "Proceso configurado", 0, false);
                    //Crea un nuevo thread que ejecutará el proceso masivamente
                    Thread thread = new Thread(new ThreadStart(EjecutarInicioProceso));
                    // The thread shares this instance and reads CodDepuracionProceso, FechaCorte,
                    // CodTipoProceso and _codProcesoEstado as set here. Changing them on this
                    // object while it runs changes what it processes.
                    thread.Start();
                }
                else
                {
                    // The queued parameters carry only the process code and the cut date.
                    ParamDepuracionProcesoInicio param = new ParamDepuracionProcesoInicio
                    {
                        CodDepuracionProceso = CodDepuracionProceso,
                        FechaCorte = FechaCorte
                    };

                    string paramXML = Xml.Serializar(param);

                    // The using block disposes the ProcesoEstadoBD right after it inserts the row.
                    using (ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(Motor))
                    {
                        procesoEstadoBD.Insertar("Iniciar Proceso " + _procesoNombre + ", Proceso = " + CodDepuracionProceso, "DPI",
                            paramXML);
                    }
                }

            }
            catch (Exception ex)
            {
                // Marks the progress record with "E" and the text returned by
                // UtilHGPrc.EventoCatch, then swallows the exception.
                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "E",
                    UtilHGPrc.EventoCatch(Motor, ex, "PP", "DepuracionPlantaProcesoPrc"), 0, false);
            }
        }

        /// <summary>
        /// Adopts a progress record created elsewhere. It loads the process and stores the id so
        /// that a later EjecutarInicioProceso call works on them. Errors are recorded as "E" and
        /// not rethrown.
        /// </summary>
        public void ConfigurarInicioProceso(long codProcesoEstado, string codDepuracionProceso, DateTime fechaCorte)
        {
            try
            {
                SeleccionarSimple(codDepuracionProceso);
                _codProcesoEstado = codProcesoEstado;

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "Proceso configurado", 0, false);

            }
            catch (Exception ex)
            {
                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "E",
                    UtilHGPrc.EventoCatch(Motor, ex, "PP", "DepuracionPlantaProcesoPrc"), 0, false);
            }
        }

        /// <summary>
        /// Public entry with one object parameter, the shape of ParameterizedThreadStart and
        /// WaitCallback. It runs the private overload on the state already set on the instance.
        /// </summary>
        public void EjecutarInicioProceso(object o)
        {
            EjecutarInicioProceso();
        }

        /// <summary>
        /// Runs the start steps in one transaction and reports progress at 0, 30, 60 and 100. It
        /// marks the process as started, selects its employees, then selects its dependencies, by
        /// the depuration query for type 1 or the validation query otherwise. Configuration 1002
        /// (default "1") gives the state code passed to the dependency step. On failure it rolls
        /// back and records "E" instead of rethrowing.
        /// </summary>
        private void EjecutarInicioProceso()
        {
            decimal estadoRegistrado = Convert.ToDecimal(Motor.LeerConfiguracion(1002, "1"));

            try
            {
                Motor.BeginTransaction();

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "Actualización del proceso", 0, false);

                //1. Marca en la tabla LOGDEPURACIONPLANTAPROC que el proceso está en curso
                _bdDepuracionPlantaProceso.IniciarProceso(CodDepuracionProceso, 2, FechaCorte);

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "Identificación de empleados", 30, false);

                //2. Selecciona los empleados que hacen parte del proceso
                //Inserta en la tabla LOGDEPURACIONPLANTAPROCEMP
                _bdDepuracionPlantaProceso.IniciarProcesoEmpleado(CodDepuracionProceso, FechaCorte);

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "Identificación de dependencias", 60, false);

                //Mira el tipo de proceso para decidir que procesar
                if (CodTipoProceso == 1)
                    _bdDepuracionPlantaProceso.IniciarProcesoDependencia(CodDepuracionProceso, 2, FechaCorte, estadoRegistrado);
                else
                    _bdDepuracionPlantaProceso.IniciarProcesoDependenciaValidacion(CodDepuracionProceso, 2, FechaCorte, estadoRegistrado);

                // "T" at 100% closes the progress record. The commit follows, so a failed commit
                // still reaches the catch block below.
                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "T", ". Proceso de " + _procesoNombre + " Iniciado", 100, false);

                Motor.CommitTransaction();

                
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "E",
                        UtilHGPrc.EventoCatch(Motor, ex, "PP", "DepuracionPlantaProcesoPrc"), 0, false);

                
            }
        }

        /// <summary>
        /// Requires the "U" permission and sets state 5. It refuses when work is still open: for
        /// type 1, dependencies in states 2, 3 or 6; for other types, employees in state 1. No
        /// transaction wraps the check and the update.
        /// </summary>
        public void CerrarProceso(string codDepuracionProceso)
        {
            

            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionPlantaProceso", "U");

            SeleccionarSimple(codDepuracionProceso);

            //Verifica que no existan dependencias en curso de depuración
            if (CodTipoProceso == 1)
            {
                //Se excluyen los estados: Procesando, Procesada, Cerrada Parcialmente
                string codDependenciasEstados = string.Format("{0}", 2) + string.Format(", {0}", 3) + string.Format(", {0}", 6);

                bool existenDependenciasEnCursoDepuracion = _bdDepuracionPlantaProceso.ExisteDependenciaXEstado(codDepuracionProceso, codDependenciasEstados);

                if (existenDependenciasEnCursoDepuracion)
                    throw new ApplicationException("No se puede cerrar el proceso. Existen dependencias en curso de depuración");
            }
            else
            {
                bool existenEmpleadosEnCursoValidacion = _bdDepuracionPlantaProceso.ExisteEmpleadoXEstado(codDepuracionProceso, 1);

                if (existenEmpleadosEnCursoValidacion)
                    throw new ApplicationException("No se puede cerrar el proceso. Existen empleados en curso de validación");
            }

            // Runs only when the check above found nothing open.
            _bdDepuracionPlantaProceso.ActualizarEstado(codDepuracionProceso, 5);
        }

        /// <summary>
        /// The enum member's name, obtained through Enum.GetName, is the Objeto value the columns
        /// are filtered by. Each returned dictionary must hold a boxed decimal under
        /// CodDepuracionColumna, because unboxing any other numeric type throws
        /// InvalidCastException.
        /// </summary>
        public List<DepuracionColumna> ObtenerColumnas(EnumDepuracionColumnaObjeto enumObjeto)
        {
            string objeto = Enum.GetName(typeof(EnumDepuracionColumnaObjeto), enumObjeto);
            List<Dictionary<string, object>> columnas = _bdDepuracionPlantaProceso.ObtenerColumnas(objeto);

            List<DepuracionColumna> objColumnas = new List<DepuracionColumna>();

            foreach (Dictionary<string, object> columna in columnas)
            {
                objColumnas.Add(new DepuracionColumna
                {
                    CodDepuracionColumna = (decimal)columna["CodDepuracionColumna"],
                    Objeto = columna["Objeto"].ToString(),
                    Columna = columna["Columna"].ToString(),
                    Etiqueta = columna["Etiqueta"].ToString()
                });
            }

            return objColumnas;
        }

        /// <summary>
        /// Ids of the columns already stored for the process.
        /// </summary>
        public List<decimal> ObtenerColumnasMarcadas(string codDepuracionProceso)
        {
            List<decimal> columnas = _bdDepuracionPlantaProceso.ObtenerColumnasMarcadas(codDepuracionProceso);

            return columnas;
        }

        /// <summary>
        /// Ids of the validation steps already stored for the process.
        /// </summary>
        public List<decimal> ObtenerPasosMarcados(string codDepuracionProceso)
        {
            List<decimal> pasos = _bdDepuracionPlantaProceso.ObtenerPasosMarcados(codDepuracionProceso);

            return pasos;
        }

        /// <summary>
        /// Returns the type's options as an int bitmask, the same form ValidarCampos tests with
        /// &amp; for each step.
        /// </summary>
        public int ObtenerOpcionesTipoProceso(decimal codTipoProceso)
        {
            int opciones = _bdDepuracionPlantaProceso.ObtenerOpcionesTipoProceso(codTipoProceso);

            return opciones;
        }

        /// <summary>
        /// Passes the BD answer through unchanged.
        /// </summary>
        public bool EsProcesoxDependencia(string CodProceso)
        {
            bool esProcesoxDependencia = _bdDepuracionPlantaProceso.EsProcesoxDependencia(CodProceso);

            return esProcesoxDependencia;
        }

        public string ObtenerProcesoDepuracionEnCurso(decimal codEmpleadoResponsable)
        {
            //Se excluyen los estados: Revisada, Finalizada y Cerrada
            string codDependenciasEstados = string.Format("{0}", 2) + string.Format(", {0}", 3) + string.Format(", {0}", 6);

            // Asks for the type-1 process of this responsible employee, filtering by the state
            // list "2, 3, 6".
            string proceso = _bdDepuracionPlantaProceso.ObtenerProcesoDepuracion(1, codEmpleadoResponsable, codDependenciasEstados);

            return proceso;
        }

        public Dictionary<string, string> ObtenerProcesoValidacionIniciado(decimal codEmpleado)
        {
            //Se excluyen los estados: En espera de aprobación, Aprobada, Actualizada, Inactiva
            string codDependenciasEstados = string.Format("{0}", 2);

            // Asks for the type-2 process of this employee with state list "2", returned as a
            // dictionary of values.
            Dictionary<string, string> proceso = _bdDepuracionPlantaProceso.ObtenerProcesoValidacion(2, codEmpleado, codDependenciasEstados);

            return proceso;
        }

        /// <summary>
        /// Requires the "U" permission. It moves the process to state 3 only when no dependency is
        /// in state 2 or 6. Otherwise it does nothing and raises no error, unlike CerrarProceso,
        /// which throws.
        /// </summary>
        public void ReportarProceso(string codDepuracionProceso)
        {
            
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionPlantaProceso", "U");

            //Se excluyen los estados: Procesando, Procesada
            string codDependenciasEstados = string.Format("{0}", 2) + string.Format(", {0}", 6);

            bool existeDependenciasEnCurso = _bdDepuracionPlantaProceso.ExisteDependenciaXEstado(codDepuracionProceso, codDependenciasEstados);

            if (!existeDependenciasEnCurso)
                _bdDepuracionPlantaProceso.ActualizarEstado(codDepuracionProceso, 3);
        }

        /// <summary>
        /// Requires the "U" permission. It moves the process to state 4 only when no dependency is
        /// in state 2 or 3, and otherwise returns silently.
        /// </summary>
        public void ReportarRevisionProceso(string codDepuracionProceso)
        {
            
            if (!_esHumanoEL)
                Motor.Seguridad.Permiso("DepuracionPlantaProceso", "U");

            //Se excluyen los estados: Revisada, Finalizada
            string codDependenciasEstados = string.Format("{0}", 2) + string.Format(", {0}", 3);

            bool existeDependenciasEnCurso = _bdDepuracionPlantaProceso.ExisteDependenciaXEstado(codDepuracionProceso, codDependenciasEstados);

            if (!existeDependenciasEnCurso)
                _bdDepuracionPlantaProceso.ActualizarEstado(codDepuracionProceso, 4);
        }

        /// <summary>
        /// Pivots one row per employee and column into a table. The first list is the header:
        /// CODDEPURACIONPROCESO, CODDEPENDENCIA, CODEMPLEADO, then each column name of the first
        /// employee. Each following list is one employee's record. For example, rows
        /// (7,NOMBRE1,v1), (7,EMAIL,v2), (9,NOMBRE1,v3), (9,EMAIL,v4) give [...,NOMBRE1,EMAIL],
        /// [P,D,7,v1,v2], [P,D,9,v3,v4].
        /// </summary>
        public List<List<string>> CargarInfoActualizacionEmpleados(string codDepuracionProceso)
        {
            List<List<string>> datos = new List<List<string>>();

            SeleccionarSimple(codDepuracionProceso);

            //Es depuración
            if (CodTipoProceso == 1)
                _bdDepuracionPlantaProceso.CargarInfoActualizacionEmpleados(codDepuracionProceso, 4, 4, 8);
            else
                _bdDepuracionPlantaProceso.CargarInfoActualizacionEmpleados(codDepuracionProceso, 4, 8);

            // With no rows the result is an empty list, with no header.
            if (_bdDepuracionPlantaProceso.ActualizacionEmpleadosDataTable.Rows.Count > 0)
            {
                List<string> Encabezado = new List<string>();
                List<string> Registro = new List<string>();
                decimal CodEmpleado = 0;

                bool agregarEncabezado = true;

                //Recorre las filas del datatable
                foreach (DataRow row in _bdDepuracionPlantaProceso.ActualizacionEmpleadosDataTable.Rows)
                {
                    //Si cambia el empleado que se está recorriendo, agrega el registro anterior e inicia uno nuevo
                    if (CodEmpleado != (decimal)row["CodEmpleado"])
                    {
                        // Flushes the finished record. The header goes in first, just before the
                        // first record.
                        if (Registro.Count > 0)
                        {
                            //Si ya existen registros en la lista, cambia el valor de la bandera para que no cargue nuevamente los encabezados
                            if (agregarEncabezado)
                            {
                                datos.Add(Encabezado);
                            }
                            datos.Add(Registro);
                            // From here on, later employees add no header columns. Every
                            // employee's rows must therefore list the same columns in the same
                            // order as the first employee, and the rows must arrive grouped by
                            // employee.
                            agregarEncabezado = false;
                        }

                        Registro = new List<string>();
                        CodEmpleado = (decimal)row["CodEmpleado"];

                        if (agregarEncabezado)
                        {
                            Encabezado.Add("CODDEPURACIONPROCESO");
                            Encabezado.Add("CODDEPENDENCIA");
                            Encabezado.Add("CODEMPLEADO");
                        }

                        Registro.Add(row["CodDepuracionProceso"].ToString());
                        Registro.Add(row["CodDependencia"].ToString());
                        Registro.Add(CodEmpleado.ToString());
                    }

                    //Encabezados 
                    if (agregarEncabezado)
                        Encabezado.Add(row["Columna"].ToString().ToUpperInvariant());

                    //Valores seleccionados
                    Registro.Add(row["ValorReportado"].ToString());
                }

                //Si es el último registro
                if (Registro.Count > 0)
                {
                    // Flushes the last record. When there is a single employee, this is where the
                    // header is added.
                    if (agregarEncabezado)
                    {
                        datos.Add(Encabezado);
                    }
                    datos.Add(Registro);
                }
            }

            return datos;
        }

        /// <summary>
        /// Builds the bulk-update file: the header CODEMPLEADO, CODDEPENDENCIA,
        /// CODDEPENDENCIAENCARGO, CODCENTROCOSTO, CODCENTROCOSTOENCARGO, FECHAINI, then one
        /// six-field record per employee. Only type 1 runs the query. For other types the table
        /// read below is whatever the BD object already holds.
        /// </summary>
        public List<List<string>> CargarInfoArchivoMasivo(string codDepuracionProceso)
        {
            List<List<string>> datos = new List<List<string>>();

            SeleccionarSimple(codDepuracionProceso);

            //Es depuración
            if (CodTipoProceso == 1)
                _bdDepuracionPlantaProceso.CargarInfoActualizacionMasiva(codDepuracionProceso);

            // Only the first row of each employee produces values; later rows of the same employee
            // add nothing.
            if (_bdDepuracionPlantaProceso.ActualizacionMasivaDataTable.Rows.Count > 0)
            {
                List<string> Encabezado = new List<string>();
                List<string> Registro = new List<string>();
                decimal CodEmpleado = 0;

                bool agregarEncabezado = true;

                //Recorre las filas del datatable
                foreach (DataRow row in _bdDepuracionPlantaProceso.ActualizacionMasivaDataTable.Rows)
                {
                    //Si cambia el empleado que se está recorriendo, agrega el registro anterior e inicia uno nuevo
                    if (CodEmpleado != (decimal)row["CODEMPLEADO"])
                    {
                        if (Registro.Count > 0)
                        {
                            //Si ya existen registros en la lista, cambia el valor de la bandera para que no cargue nuevamente los encabezados
                            if (agregarEncabezado)
                            {
                                datos.Add(Encabezado);
                            }
                            datos.Add(Registro);
                            agregarEncabezado = false;
                        }

                        Registro = new List<string>();
                        CodEmpleado = (decimal)row["CodEmpleado"];

                        if (agregarEncabezado)
                        {
                            Encabezado.Add("CODEMPLEADO");
                            Encabezado.Add("CODDEPENDENCIA");
                            Encabezado.Add("CODDEPENDENCIAENCARGO");
                            Encabezado.Add("CODCENTROCOSTO");
                            Encabezado.Add("CODCENTROCOSTOENCARGO");
                            Encabezado.Add("FECHAINI");
                        }

                        Registro.Add(CodEmpleado.ToString());
                        Registro.Add(row["CODDEPENDENCIA"].ToString());
                        // The cost-centre fields are left blank. FECHAINI is today's date, parsed
                        // through Fecha.ParseFecha and written back in short-date form.
                        Registro.Add(row["CODDEPENDENCIAENCARGO"].ToString() == "" ? string.Empty : row["CODDEPENDENCIAENCARGO"].ToString());
                        Registro.Add(string.Empty);//CENTROCOSTO
                        Registro.Add(string.Empty);//CENTROCOSTOENCARGO
                        Registro.Add(Fecha.ParseFecha(DateTime.Now.ToShortDateString()).ToShortDateString());//FECHAINI
                    }
                }

                //Si es el último registro
                if (Registro.Count > 0)
                {
                    if (agregarEncabezado)
                    {
                        datos.Add(Encabezado);
                    }
                    datos.Add(Registro);
                }
            }

            return datos;
        }

        /// <summary>
        /// Imports one line of an export file. The XML deserializes to ParamProcesar, which holds
        /// Registro, Separador and Accion. A line made only of the XML NUL reference is rejected,
        /// and a trailing NUL reference is stripped before parsing.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Linea vacia no se tiene en cuenta");
            if (PamamXML.Contains("&#x0;</Registro>"))
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");


            ParamProcesar param = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);

            string[] campos = null;
            try
            {
                // A one-character separator such as "|" splits on that character. A longer one
                // makes char.Parse throw, and the fallback then splits on any of its characters,
                // so ";," splits on either.
                campos = param.Registro.Split(char.Parse(param.Separador));
            }
            catch (Exception)
            {
                campos = param.Registro.Split(param.Separador.ToCharArray());
            }
            // At least four fields are needed: process, dependency, employee and one value.
            if (campos.GetUpperBound(0) == 0 || campos.Length < 4)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            List<List<string>> datosEsperados;
            switch (param.Accion)
            {
                // Only action "I" does anything; any other action returns without a change.
                case "I":
                    _codDepuracionProceso = campos[0];
                    _codDependencia = campos[1];

                    //código empleado del archivo
                    if (!Validar.EsNumero(campos[2]))
                        throw new ApplicationException("El valor del campo CODEMPLEADO no es válido");
                    _codEmpleadoActualizar = Convert.ToDecimal(campos[2]);

                    datosEsperados = _depuracionDependenciaPrc.CargarInfoActualizacionEmpleados(_codDepuracionProceso, _codDependencia,
                        _codEmpleadoActualizar);

                    // The expected table is empty unless this employee of this process and
                    // dependency is marked to receive changes.
                    if (datosEsperados.Count == 0)
                        throw new ApplicationException(
                            string.Format("El empleado {0} del proceso {1} no esta revisado y marcado para que se le apliquen cambios",
                            _codEmpleadoActualizar, _codDepuracionProceso));

                    //Valida la cantidad de columnas
                    if (campos.Length != datosEsperados[0].Count)
                        throw new ApplicationException("La cantidad de campos no es la esperada con base a los campos asociados al proceso de depuración " + _codDepuracionProceso);

                    //las tres primeras columas del encabezado no cuentan porque corresponden a PROCESO + DEPENDENCIA + EMPLEADO
                    _valoresCargados = new Dictionary<string, string>();
                    // Maps each header name from the fourth column on to the field at the same
                    // position. For header [...,NOMBRE1,EMAIL] and the line "P1;D2;15;X;y@z" this
                    // gives NOMBRE1→X and EMAIL→y@z. A repeated header name makes Add throw, which
                    // is reported as a duplicate object.
                    for (int i = 3; i < datosEsperados[0].Count; i++)
                    {
                        try
                        {
                            _valoresCargados.Add(datosEsperados[0][i], campos[i]);

                        }
                        catch (Exception)
                        {
                            throw new ApplicationException("El objeto " + datosEsperados[0][i] + " ya fue adicionado a la lista de depuración");
                        }
                    }

                    // Stored values fill every column the file does not carry.
                    _valoresEmpleado = _depuracionEmpleadoPrc.ObtenerValoresEmpleado(_codEmpleadoActualizar);

                    // Each argument comes from Valor, file value first, then stored value. The
                    // modification time is now. CODGENEROEMPLEADO goes through decimal.Parse, so
                    // an empty or non-numeric value throws FormatException.
                    _empleadoPrc.Actualizar(_codEmpleadoActualizar, Valor("NOMBRE1"), Valor("NOMBRE2"), Valor("APELLIDO1"),
                        Valor("APELLIDO2"), Valor("CODPROFESION"), Valor("DIRECCION"), Valor("TELEFONO"), Valor("SEXO"),
                        Valor("LIBRETA"), Valor("DISTRITO"), Valor("CODESTADOCIVIL"), Valor("NUMDOCUMENTO"), Valor("CODESTADOEMPLEADO"),
                        Valor("FECHANACIMIENTO"), Valor("CODCIUDADNACIMIENTO"), Valor("CODTIPODOCUMENTO"), Valor("LIBRETACLASE"),
                        Valor("CODCIUDADRESIDENCIA"), Valor("GRUPOSANGUINEO"), Valor("CODCIUDADEXPEDICION"), Valor("CODACCESOGRUPO"),
                        DateTime.Now, Valor("CODPAISNACIONALIDAD"), Valor("EMAIL"), Valor("EMAILPERSONAL"), Valor("CODNIVELEDUCACION"),
                        Valor("CODETNIA"), DBNull.Value, Valor("ACTIVO"), Valor("CAMBIAR"),
                        Valor("MOVIL"), Valor("FECHAEXPDOCUMENTO"), Valor("CABEZADEHOGAR"), decimal.Parse(Valor("CODGENEROEMPLEADO")), 
                        DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "");

                    break;
            }
        }

        /// <summary>
        /// Looks up the upper-cased column, first among the file's values, then among the stored
        /// ones, and throws when neither has it. Any non-empty value that parses exactly as
        /// yyyyMMdd is then rewritten as a short date string in the current culture. Every other
        /// value, including empty text, is returned unchanged.
        /// </summary>
        private string Valor(string columna)
        {
            string valor;

            if (_valoresCargados.ContainsKey(columna.ToUpperInvariant()))
                valor = _valoresCargados[columna.ToUpperInvariant()];
            else
            {
                if (_valoresEmpleado.ContainsKey(columna.ToUpperInvariant()))
                    valor = _valoresEmpleado[columna.ToUpperInvariant()];
                else
                    throw new ApplicationException("Error en la identificación de columnas. Columna: " + columna);
            }

            try
            {
                if (!string.IsNullOrEmpty(valor))
                    valor = DateTime.ParseExact(valor, "yyyyMMdd", null).ToShortDateString();
            }
            catch
            { }

            return valor;

        }

        /// <summary>
        /// Returns the steps dictionary from the BD object unchanged, keyed by decimal id.
        /// </summary>
        public Dictionary<decimal, string> ObtenerPasos()
        {
            return _bdDepuracionPlantaProceso.ObtenerPasos();
        }

        /// <summary>
        /// When disposing, it disposes the BD object and three helper processors. It then clears
        /// those references on both paths, so any later call that uses them throws
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _bdDepuracionPlantaProceso.Dispose();
                _depuracionEmpleadoPrc.Dispose();
                _depuracionDependenciaPrc.Dispose();
                _empleadoPrc.Dispose();
            }

            _bdDepuracionPlantaProceso = null;
            _depuracionEmpleadoPrc = null;
            _depuracionDependenciaPrc = null;
            _empleadoPrc = null;

            base.Dispose(disposing);
        }
    }
}
