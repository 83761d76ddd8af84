/*
 * Manages the records that assign an employee to a Gerentes evaluation or to a RamaJudicial
 * evaluation. Each record is a header keyed by evaluation, employee and sequence; Gerentes headers
 * also carry role rows (role code 1 for the evaluator, 2 for subordinates, 3 read as vm.Par).
 * Candidates are computed by ObtenerGerentes and ObtenerEvaluadosRamaJudicial, then inserted one
 * at a time by the Insertar methods or in bulk by the Asignar methods, which report progress
 * through a process-status record. RecrearGerente and the
 * InicializarActualizacionGerentes/EjecutarActualizacionGerentes pair replace role rows by
 * deactivating old ones, inserting new ones and logging a change motive, and the Reversar methods
 * delete a whole evaluation's records only while none has started.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
// using EvbeLio.CE.Modelo;  (a namespace that no part holds; what this file uses from it stands in EvbeLio.ED.Modelo)
using EvbeLio.ED.BD;
// using EvbeLio.ED.IBD;  (a namespace that no part holds; what this file uses from it stands in EvbeLio.ED.Modelo)
// using EvbeLio.ED.IProceso;  (a namespace that no part holds; what this file uses from it stands in EvbeLio.ED.Modelo)
using EvbeLio.ED.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
// using EVBELIO.VI.Modelo;  (a namespace that no part holds; what this file uses from it stands in EvbeLio.ED.Modelo)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
// using EvbeLio.Tmp.Modelo.VProc;  (a namespace that no part holds; what this file uses from it stands in EvbeLio.ED.Modelo)
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Coordinates header rows and role rows through _evaluacionEmpleado3BD, uses
    /// EvaluacionEmpleado2Prc for change-motive records and ProcesoEstadoPrc for the progress of
    /// bulk runs. The instance keeps state between InicializarActualizacionGerentes and
    /// EjecutarActualizacionGerentes, so one instance carries at most one pending evaluator
    /// replacement at a time.
    /// </summary>
    public class EvaluacionEmpleado3Prc : BasePrc
    {
        /// <summary>
        /// Owned helper created in the constructors and disposed in Dispose; nearly every method
        /// here reaches the database through it, so the instance cannot be used once Dispose has
        /// set it to null.
        /// </summary>
        private EvaluacionEmpleado3BD _evaluacionEmpleado3BD;
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private EvaluacionEmpleado2Prc _evaluacionEmpleado2Prc;

        /// <summary>
        /// Parameters of the bulk evaluator replacement, written only by
        /// InicializarActualizacionGerentes and read by EjecutarActualizacionGerentes, together
        /// with _codProcesoEstado; the initializer has to run first on the same instance.
        /// </summary>
        private ParamActualizacionEvaluadorGerentes _paramActualizacionEvaluadorGerentes;
        private long _codProcesoEstado;

        /// <summary>
        /// Lazily cached configuration value: 0 doubles as the "not loaded" marker, so when the
        /// configured value is 0, or missing and defaulting to "0", the configuration is read again
        /// on every access. Convert.ToDecimal throws if the configured text is not a number.
        /// </summary>
        private decimal _codEvaluacionClaseGerentes;
        public decimal CodEvaluacionClaseGerentes
        {
            get
            {
                if (_codEvaluacionClaseGerentes == 0)
                    _codEvaluacionClaseGerentes = Convert.ToDecimal(Motor.LeerConfiguracion(6206, "0"));
                return _codEvaluacionClaseGerentes;
            }
        }

        /// <summary>
        /// Same lazy pattern; ObtenerGerentes and CargarDatosGerente use it together with
        /// CodEvaluacionClaseGerentes to pick the evaluation criteria and the rating scale.
        /// </summary>
        private decimal _codEvaluacionTipoGerentes;
        public decimal CodEvaluacionTipoGerentes
        {
            get
            {
                if (_codEvaluacionTipoGerentes == 0)
                    _codEvaluacionTipoGerentes = Convert.ToDecimal(Motor.LeerConfiguracion(6207, "0"));
                return _codEvaluacionTipoGerentes;
            }
        }

        private decimal _codAtributoTipoCompromisosGerenciales;
        public decimal CodAtributoTipoCompromisosGerenciales
        {
            get
            {
                if (_codAtributoTipoCompromisosGerenciales == 0)
                    _codAtributoTipoCompromisosGerenciales = Convert.ToDecimal(Motor.LeerConfiguracion(6208, "0"));
                return _codAtributoTipoCompromisosGerenciales;
            }
        }
        private decimal _codAtributoTipoCompromisosComunes;
        public decimal CodAtributoTipoCompromisosComunes
        {
            get
            {
                if (_codAtributoTipoCompromisosComunes == 0)
                    _codAtributoTipoCompromisosComunes = Convert.ToDecimal(Motor.LeerConfiguracion(6214, "0"));
                return _codAtributoTipoCompromisosComunes;
            }
        }


        private decimal _codAtributoPorcentajeAdicional;
        public decimal CodAtributoPorcentajeAdicional
        {
            get
            {
                if (_codAtributoPorcentajeAdicional == 0)
                    _codAtributoPorcentajeAdicional = Convert.ToDecimal(Motor.LeerConfiguracion(6209, "0"));
                return _codAtributoPorcentajeAdicional;
            }
        }

        /// <summary>
        /// Same lazy pattern; ObtenerEvaluadosRamaJudicial pairs it with the evaluation's
        /// CODEVALUACIONTIPO to load the RamaJudicial configuration.
        /// </summary>
        private decimal _codClaseRamaJudicial;
        public decimal CodClaseRamaJudicial
        {
            get
            {
                if (_codClaseRamaJudicial == 0)
                    _codClaseRamaJudicial = Convert.ToDecimal(Motor.LeerConfiguracion(6230, "0"));
                return _codClaseRamaJudicial;
            }
        }

        /// <summary>
        /// Holds the flag given to the second constructor; the first constructor sets it to false.
        /// </summary>
        private bool _esHumanoEL;
        /// <summary>
        /// Creates the BD helper without the flag and builds the two process helpers on the same
        /// Motor, so all of them share one connection context.
        /// </summary>
        public EvaluacionEmpleado3Prc(Motor MotorBD) : base(MotorBD)
        {
            _evaluacionEmpleado3BD = new EvaluacionEmpleado3BD(Motor);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(Motor);
            _esHumanoEL = false;
        }

        /// <summary>
        /// Identical to the other constructor except that esHumanoEL is forwarded to
        /// EvaluacionEmpleado3BD as well as stored in _esHumanoEL.
        /// </summary>
        public EvaluacionEmpleado3Prc(Motor MotorBD, bool esHumanoEL) : base(MotorBD)
        {
            _evaluacionEmpleado3BD = new EvaluacionEmpleado3BD(Motor, esHumanoEL);
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(Motor);
            _esHumanoEL = esHumanoEL;
        }

        /// <summary>
        /// The three helpers are disposed only on an explicit dispose, but the references are
        /// cleared on both paths before the base class runs, so any later call on this object fails
        /// with a null reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluacionEmpleado3BD.Dispose();
                _procesoEstadoPrc.Dispose();
                _evaluacionEmpleado2Prc.Dispose();
            }
            _evaluacionEmpleado3BD = null;
            _procesoEstadoPrc = null;
            _evaluacionEmpleado2Prc = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Pure delegation; the filter string comes back through sqlWhere exactly as the BD helper
        /// produces it.
        /// </summary>
        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltroGerentes(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, out string sqlWhere)
        {
            return _evaluacionEmpleado3BD.CargarFiltroGerentes(evaluacionEmpleado3Filtro, out sqlWhere);
        }

        /// <summary>
        /// Assembles the view model for one header: descriptive texts come from ClasesGeneralesPrc
        /// lookups, the evaluator and subordinates from the active role rows, and scores only for a
        /// Culminada or AnuladaSeguimiento record. Throws ApplicationException when the header does
        /// not exist.
        /// </summary>
        public EvaluacionGerenteViewModel CargarDatosGerente(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionGerenteViewModel vm = new EvaluacionGerenteViewModel() { EvaluacionEmpleadoGerente = new EvaluacionEmpleadoGerente() };
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3 == null)
                throw new ApplicationException("No se encuentra el registro");

            // Active role rows take precedence over the stored header: the first row with role
            // code 1 overwrites CODEVALUADOR on the loaded object, and every row with role code 2
            // is joined in query order, for example "501,502,503".
            List<EvaluacionEmpleadoRol_MED> evaluacionEmpleadoRol = SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true);
            if (!evaluacionEmpleadoRol.EstaVacia())
            {
                if (evaluacionEmpleadoRol.Any(x => x.CODEVALUACIONROL == 1))
                    evaluacionEmpleado3.CODEVALUADOR = evaluacionEmpleadoRol.FirstOrDefault(x => x.CODEVALUACIONROL == 1).CODEMPLEADOROL;

                if (evaluacionEmpleadoRol.Any(x => x.CODEVALUACIONROL == 2))
                {
                    var subalternos = evaluacionEmpleadoRol.Where(x => x.CODEVALUACIONROL == 2).Select(x => x.CODEMPLEADOROL.ToString());
                    vm.EvaluacionEmpleadoGerente.SubalternoListaSeparadaPorComa = string.Join(",", subalternos);
                }
            }

            // Job details are looked up by the header's NUMVINCULACION and VINCULACIONDET rather
            // than by employee code.
            EmpleadoInfoLaboral empleadoInfoLaboral = ObtenerInformacionLaboral(evaluacionEmpleado3.NUMVINCULACION, evaluacionEmpleado3.VINCULACIONDET);

            var validacion = new ClasesGeneralesPrc(Motor);

            vm.Evaluacion = validacion.ValidarEvaluacion(codEvaluacion.ToString(), false);
            vm.Empleado = validacion.ValidarEmpleado(codEmpleado.ToString(), false);
            vm.CargoEmpresa = empleadoInfoLaboral.CargoEmpresa;
            vm.Grado = empleadoInfoLaboral.Grado;
            vm.Dependencia = empleadoInfoLaboral.Dependencia;
            vm.EvaluacionMotivo = validacion.ValidarEvaluacionMotivo(evaluacionEmpleado3.CODEVALUACIONMOTIVO.ToString(), false);

            // Left unset when neither the header nor an active role-1 row provides an evaluator.
            if (evaluacionEmpleado3.CODEVALUADOR != null)
                vm.Evaluador = validacion.ValidarEmpleado(evaluacionEmpleado3.CODEVALUADOR.ToString(), false);

            vm.EvaluacionEstado = validacion.ValidarEvaluacionEstado(evaluacionEmpleado3.CODEVALUACIONESTADO.ToString(), false);
            vm.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED = evaluacionEmpleado3;
            vm.EvaluacionEmpleadoGerente.EvaluacionEmpleadoRolLista = evaluacionEmpleadoRol;
            // Days are counted between the header's own FECHAINI and FECHAFIN, not the
            // evaluation's dates.
            vm.DiasEvaluados = ObtenerDiasEvaluadosGerente(evaluacionEmpleado3);

            vm.HistorialCambios = ObtenerHistorialCambiosEmpleadoRol(codEvaluacion, codEmpleado, secuencia);

            // Only a finished or annulled record has scores; in any other state the score, scale
            // and percentage fields of vm keep their defaults.
            if (evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.Culminada
                || evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.AnuladaSeguimiento)
            {
                CalificacionEvaluacion calificacion = new CalificacionEvaluacion();
                using (var cPrc = new EvaluacionCalificarPrc(Motor))
                {
                    calificacion = cPrc.Calificacion(codEvaluacion, codEmpleado);

                    // The active roles are queried again here and the first row with role code 3,
                    // when present, fills vm.Par.
                    EvaluacionEmpleadoRol_MED evaluacionEmpleadoRolPar = SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true).FirstOrDefault(x => x.CODEVALUACIONROL == 3);
                    if (evaluacionEmpleadoRolPar != null)
                        vm.Par = validacion.ValidarEmpleado(evaluacionEmpleadoRolPar.CODEMPLEADOROL.ToString());

                    // These two values come from separate calls and are only displayed; the total
                    // below is built from the Calificacion object.
                    decimal calificacionGerenciales = cPrc.ObtenerCalificacionGerenteComGerenciales(codEvaluacion, codEmpleado, secuencia);
                    decimal calificacionValorAgregado = cPrc.ObtenerCalificacionGerenteValAdicional(codEvaluacion, codEmpleado, secuencia);

                    var calificacionComunes = calificacion.Calificacion2;
                    var calificacionGerenciales1 = calificacion.CalificacionConsolidada2;
                    var calificacionComunes1 = calificacion.CalificacionConsolidada1;
                    var calificacionGerenciales3 = calificacionGerenciales1 + calificacionComunes1;
                    var calificacionAdiaccional = calificacion.CalificacionAdicional;

                    // The total adds both consolidated scores and the additional score using
                    // nullable arithmetic. A null additional score counts as 0. If either
                    // consolidated score is null, the sum is null and is shown as 0. Example:
                    // 40 + 45 + 5 gives 90, and 40 + 45 + null gives 85.
                    var calificacion1 = calificacionGerenciales3 + (calificacionAdiaccional ?? 0);
                    var calificacionTotal = calificacion1 ?? 0;

                    // Decimal.ToString uses the current culture, so the decimal separator in these
                    // texts follows the running thread.
                    vm.CalificacionCompromisosGerenciales = calificacionGerenciales.ToString();
                    vm.CalificacionValorAgregado = calificacionValorAgregado.ToString();
                    vm.CalificacionCompromisosComunes = calificacionComunes.ToString();
                    vm.CalificacionTotal = calificacionTotal.ToString();

                    // The scale text is chosen by the total within the Gerentes class and type; a
                    // null sum reaches this call as 0.
                    vm.Valoracion = ObtenerEscala(CodEvaluacionClaseGerentes, CodEvaluacionTipoGerentes, calificacionTotal);

                    vm.PorcentajeGerenciales = cPrc.ObtenerPorcentajeCalificacionGerenciales(codEvaluacion, codEmpleado, secuencia);
                    vm.PorcentajeComunes = cPrc.ObtenerPorcentajeCalificacionTotal(codEvaluacion, codEmpleado, secuencia);
                }
            }

            return vm;
        }

        /// <summary>
        /// Builds a newline-separated history of evaluators, each line as "Desde el date: name
        /// (code)", from the recorded change motives, falling back to the current evaluator when no
        /// evaluator change is recorded.
        /// </summary>
        public string ObtenerHistorialCambiosEmpleadoRol(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var cambiosLista = new List<string>();
            var cambios = _evaluacionEmpleado2Prc.ObtenerMotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);
                       
            var fechaIni = _evaluacionEmpleado2Prc.ObtenerFechaIniEvaluacion(codEvaluacion);
            var evaNombre = string.Empty;
            var clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            if (cambios.Count > 0)
            {
                DetalleCambioRol detalleDo, detalleAnteriorDo;
                DetalleCambioRol ultimoDetalle = null;
                // Only changes whose new evaluator is non-blank and differs from the previous one
                // add a line; changes that touched only subordinates are skipped. ultimoDetalle
                // ends as the previous-evaluator detail of the last qualifying change in the order
                // ObtenerMotivoCambioDetalle returns them.
                foreach (var item in cambios)
                {
                    detalleDo = JsonConvert.DeserializeObject<DetalleCambioRol>((string)item["Detalle"]);
                    detalleAnteriorDo = JsonConvert.DeserializeObject<DetalleCambioRol>((string)item["DetalleAnterior"]);
                    if (!string.IsNullOrWhiteSpace(detalleDo.CodEvaluador) && detalleDo.CodEvaluador != detalleAnteriorDo.CodEvaluador)
                    {
                        evaNombre = clasesGeneralesPrc.ValidarEmpleado(detalleDo.CodEvaluador, false);
                        cambiosLista.Add($"Desde el {((DateTime)item["FechaCambio"]).ToShortDateString()}: {evaNombre} ({detalleDo.CodEvaluador})");
                        ultimoDetalle = detalleAnteriorDo;
                    }
                }

                // Adds the evaluator that the last qualifying change replaced, dated from the
                // evaluation's start. Example: a single change from 10 to 20 gives two lines, the
                // change date with 20 and then the start date with 10.
                if (ultimoDetalle != null)
                {
                    if (!string.IsNullOrWhiteSpace(ultimoDetalle.CodEvaluador))
                    {
                        evaNombre = clasesGeneralesPrc.ValidarEmpleado(ultimoDetalle.CodEvaluador, false);
                        cambiosLista.Add($"Desde el {fechaIni.ToShortDateString()}: {evaNombre} ({ultimoDetalle.CodEvaluador})");
                    }
                }
            }

            // With no evaluator line at all, the current active role-1 row is listed from the
            // start date; if that is also missing, the result is an empty string.
            if (cambiosLista.Count == 0)
            {
                var evaluadorDo = SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);

                if (evaluadorDo != null)
                {
                    evaNombre = clasesGeneralesPrc.ValidarEmpleado(evaluadorDo.CODEMPLEADOROL.ToString(), false);
                    cambiosLista.Add($"Desde el {fechaIni.ToShortDateString()}: {evaNombre} ({evaluadorDo.CODEMPLEADOROL})");
                }
            }

            return string.Join(Environment.NewLine, cambiosLista);
        }



        public EvaluacionEmpleado3_MED Seleccionar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return _evaluacionEmpleado3BD.Seleccionar(codEvaluacion, codEmpleado, secuencia);
        }

        public List<EvaluacionEmpleado3_MED> SeleccionarLista(decimal codEvaluacion)
        {
            return _evaluacionEmpleado3BD.SeleccionarLista(codEvaluacion);
        }

        /// <summary>
        /// activo reaches the database as 1 for true and 0 for false.
        /// </summary>
        public List<EvaluacionEmpleadoRol_MED> SeleccionarEmpleadoRol(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, bool activo = true)
        {
            return _evaluacionEmpleado3BD.SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, Convert.ToInt32(activo));
        }

        /// <summary>
        /// First active row with role code 1, or null when none exists.
        /// </summary>
        public EvaluacionEmpleadoRol_MED SeleccionarEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true).FirstOrDefault(x => x.CODEVALUACIONROL == 1);
        }

        /// <summary>
        /// First active row with role code 3, or null when none exists.
        /// </summary>
        public EvaluacionEmpleadoRol_MED SeleccionarPar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true).FirstOrDefault(x => x.CODEVALUACIONROL == 3);
        }

        /// <summary>
        /// True when at least one active role-1 row exists.
        /// </summary>
        public bool ExisteEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true).Any(x => x.CODEVALUACIONROL == 1);
        }

        public bool Existe(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            return _evaluacionEmpleado3BD.Existe(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// Checked by InsertarGerente and InsertarEvaluadosRamaJudicial to reject a second active
        /// header for the same employee in one evaluation.
        /// </summary>
        public bool ExisteActivo(decimal codEvaluacion, decimal codEmpleado)
        {
            return _evaluacionEmpleado3BD.ExisteActivo(codEvaluacion, codEmpleado);
        }

        /// <summary>
        /// Inserts one Gerentes header and its role rows from the edited view model, after checking
        /// that the employee is not already active and still qualifies as a candidate.
        /// </summary>
        public void InsertarGerente(EvaluacionGerenteViewModel evaluacionGerenteViewModel)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = evaluacionGerenteViewModel.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED;

            if (ExisteActivo(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO))
                throw new ApplicationException("EL empleado ya ha sido asignado a la evaluación de gerentes seleccionada");

            // The candidate list is used only to test eligibility; the roles written below come
            // from the view model as edited, not from this list.
            List<EvaluacionEmpleadoGerente> evaluacionEmpleadoGerenteTotal = ObtenerGerentes(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO);
            if (evaluacionEmpleadoGerenteTotal.EstaVacia())
                throw new ApplicationException("El empleado no cumple con los criterios necesarios para ser asignado a la evaluación seleccionada");

            List<EvaluacionEmpleadoRol_MED> listaEmpleadosRoles = new List<EvaluacionEmpleadoRol_MED>();

            if (evaluacionEmpleado3.CODEVALUADOR != null)
            {
                listaEmpleadosRoles
                    .Add(new EvaluacionEmpleadoRol_MED() { CODEMPLEADOROL = (decimal)evaluacionEmpleado3.CODEVALUADOR, CODEVALUACIONROL = (decimal)EvaluacionRol.Evaluador });
            }

            // Each comma-separated entry must parse as a decimal; an empty entry, as in "5,,6",
            // makes Convert.ToDecimal throw. Since the list is built before anything is written,
            // such an entry stops the method before the header is inserted. Repeated codes are
            // kept and give one role row each.
            if (!string.IsNullOrWhiteSpace(evaluacionGerenteViewModel.EvaluacionEmpleadoGerente.SubalternoListaSeparadaPorComa))
            {
                listaEmpleadosRoles
                    .AddRange(evaluacionGerenteViewModel.EvaluacionEmpleadoGerente.SubalternoListaSeparadaPorComa.Split(',').Select(x => new EvaluacionEmpleadoRol_MED()
                    {
                        CODEMPLEADOROL = Convert.ToDecimal(x),
                        CODEVALUACIONROL = (decimal)EvaluacionRol.Subalterno
                    }));
            }

            // The header takes the next sequence for this evaluation and employee, e.g. 3 when the
            // highest existing one is 2. It is inserted before its roles because every role row
            // copies this SECUENCIA.
            evaluacionEmpleado3.SECUENCIA = _evaluacionEmpleado3BD.ObtenerSecuenciaActual(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO) + 1;
            _evaluacionEmpleado3BD.Insertar(evaluacionEmpleado3, validarSeguridad: true);

            foreach (EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol in listaEmpleadosRoles)
                InsertarEmpleadoRol(evaluacionEmpleado3, evaluacionEmpleadoRol.CODEMPLEADOROL, (EvaluacionRol)evaluacionEmpleadoRol.CODEVALUACIONROL);
        }

        /// <summary>
        /// Adds one active (ACTIVO = 1) role row linked to the header's evaluation, employee and
        /// sequence, so the header's SECUENCIA must already be set. The row key is the current
        /// highest key plus one, read anew on every call.
        /// </summary>
        public void InsertarEmpleadoRol(EvaluacionEmpleado3_MED evaluacionEmpleado3, decimal codEmpleadoRol, EvaluacionRol evaluacionRol, bool validarSeguridad = true)
        {
            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = new EvaluacionEmpleadoRol_MED()
            {
                CODEVALUACIONEMPLEADOROL = _evaluacionEmpleado3BD.ObtenerCodEvaluacionEmpleadoRolActual() + 1,
                CODEVALUACION = evaluacionEmpleado3.CODEVALUACION,
                CODEMPLEADO = evaluacionEmpleado3.CODEMPLEADO,
                SECUENCIA = evaluacionEmpleado3.SECUENCIA,
                CODEMPLEADOROL = codEmpleadoRol,
                CODEVALUACIONROL = (decimal)evaluacionRol,
                ACTIVO = 1
            };

            _evaluacionEmpleado3BD.InsertarEmpleadoRol(evaluacionEmpleadoRol, validarSeguridad);
        }


        /// <summary>
        /// Saves the header row only; role rows are not touched.
        /// </summary>
        public void Actualizar(EvaluacionEmpleado3_MED evaluacionEmpleado3)
        {
            _evaluacionEmpleado3BD.Actualizar(evaluacionEmpleado3);
        }

        /// <summary>
        /// Writes only the header inside the view model; the subordinate list and role list it
        /// carries are ignored here.
        /// </summary>
        public void ActualizarGerente(EvaluacionGerenteViewModel evaluacionGerenteViewModel)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = evaluacionGerenteViewModel.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED;

            _evaluacionEmpleado3BD.Actualizar(evaluacionEmpleado3);
        }

        /// <summary>
        /// The enum value is stored as its numeric code in the header's state.
        /// </summary>
        public void ActualizarGerenteEstado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, EvaluacionEstadoGerentes evaluacionEstado)
        {
            _evaluacionEmpleado3BD.ActualizarEstado(codEvaluacion, codEmpleado, secuencia, (decimal)evaluacionEstado);
        }

        public void ActualizarEmpleadoRol(EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol)
        {
            _evaluacionEmpleado3BD.ActualizarEmpleadoRol(evaluacionEmpleadoRol);
        }

        public void ActualizarObservacionesEmpleadoRol(EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol)
        {
            _evaluacionEmpleado3BD.ActualizarObservacionesEmpleadoRol(evaluacionEmpleadoRol);
        }

        /// <summary>
        /// Deletion is allowed only while the record is still in state Proceso. Change motives and
        /// role rows go first, then the header that they refer to.
        /// </summary>
        public void EliminarGerente(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);

            if (evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)EvaluacionEstado.Proceso)
                throw new ApplicationException("No es posible eliminar un registro que ya inicio el proceso de evaluación");
            _evaluacionEmpleado3BD.EliminarMotivoCambio(codEvaluacion, codEmpleado, secuencia);
            _evaluacionEmpleado3BD.EliminarEmpleadoRol(codEvaluacion, codEmpleado, secuencia);
            _evaluacionEmpleado3BD.Eliminar(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// Same guard as EliminarGerente, but only change motives and the header are deleted;
        /// RamaJudicial headers are inserted without role rows.
        /// </summary>
        public void EliminarEvaluadoRamaJudicial(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);

            if (evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)EvaluacionEstado.Proceso)
                throw new ApplicationException("No es posible eliminar un registro que ya inicio el proceso de evaluación");
            _evaluacionEmpleado3BD.EliminarMotivoCambio(codEvaluacion, codEmpleado, secuencia);
            _evaluacionEmpleado3BD.Eliminar(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// An evaluation counts as historical only when its ESTADO is exactly "H".
        /// </summary>
        public bool EsEvaluacionHistorica(decimal codEvaluacion)
        {
            using (var evaPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacion = evaPrc.SeleccionarModelo(codEvaluacion);
                return evaluacion.ESTADO == "H";
            }
        }

        /// <summary>
        /// Refused for historical evaluations. The annulment reason and observations are saved
        /// through Actualizar first; the state then changes to AnuladaSeguimiento in a separate
        /// call.
        /// </summary>
        public void AnularGerente(AnularGerenteViewModel anularGerenteViewModel)
        {
            if (EsEvaluacionHistorica(anularGerenteViewModel.CodEvaluacion))
                throw new ApplicationException("No se puede anular un registro de una evaluación historica");

            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(anularGerenteViewModel.CodEvaluacion, anularGerenteViewModel.CodEmpleado, anularGerenteViewModel.Secuencia);

            evaluacionEmpleado3.CODMOTIVOANULACION = anularGerenteViewModel.CodMotivo;
            evaluacionEmpleado3.OBSERVACIONESANULACION = anularGerenteViewModel.ObservacionesAnulacion;

            Actualizar(evaluacionEmpleado3);

            _evaluacionEmpleado3BD.ActualizarEstado(anularGerenteViewModel.CodEvaluacion, anularGerenteViewModel.CodEmpleado, anularGerenteViewModel.Secuencia, (decimal)EvaluacionEstadoGerentes.AnuladaSeguimiento);
        }

        /// <summary>
        /// Compares the active role rows with the current organisational data and, when the
        /// evaluator or the subordinates differ, deactivates the old roles, inserts the new ones
        /// and records one change motive. Returns a message naming what changed and throws when
        /// nothing changed.
        /// </summary>
        public string RecrearGerente(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            bool cambioGerente = false;
            bool cambioSubalternos = false;
            string mensaje = string.Empty;

            var evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            var evaluacionEmpleadoRol = SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true);
            // ObtenerEvaluador and ObtenerSubAlternos return the structure as it is now; the
            // registered side is only the active role rows of this header.
            var evaluadorNuevo = _evaluacionEmpleado3BD.ObtenerEvaluador(codEmpleado); // Nuevo Evaluador
            var evaluadorAnterior = evaluacionEmpleadoRol.FirstOrDefault(x => x.CODEVALUACIONROL == (int)EvaluacionRol.Evaluador); // Evaluador

            // The evaluator changed when one side is missing, or when both exist with different
            // codes. Example: registered 100 against current 200 is a change; both missing is not.
            if ((evaluadorNuevo == null && evaluadorAnterior != null)
                || (evaluadorNuevo != null && evaluadorAnterior == null)
                || (evaluadorAnterior != null && evaluadorNuevo != null && evaluadorAnterior.CODEMPLEADOROL != evaluadorNuevo.CodEmpleadoPadre))
                cambioGerente = true;

            var subalternosNuevoList = _evaluacionEmpleado3BD.ObtenerSubAlternos(codEmpleado); // Subalternos Nuevos
            var subalternosRegistrados = evaluacionEmpleadoRol.Where(x => x.CODEVALUACIONROL == (int)EvaluacionRol.Subalterno).ToList();

            // The subordinates have changed when exactly one side is empty, or when some current
            // subordinate is missing from the active registered ones, or some active registered
            // one is no longer a current subordinate.
            if ((subalternosNuevoList.EstaVacia() && !subalternosRegistrados.EstaVacia())
                || (!subalternosNuevoList.EstaVacia() && subalternosRegistrados.EstaVacia())
                || (!subalternosRegistrados.EstaVacia() && !subalternosNuevoList.EstaVacia()
                        && (subalternosNuevoList.Any(x => !subalternosRegistrados.Select(y => y.CODEMPLEADOROL).Contains(x.CodEmpleado))
                            || subalternosRegistrados.Any(y => !subalternosNuevoList.Select(x => x.CodEmpleado).Contains(y.CODEMPLEADOROL)))))
                cambioSubalternos = true;

            // detalleDo collects the replaced values and detalleDatoNuevos the new ones; both are
            // passed to InsertarMotivoCambio in the order new, then old.
            DetalleCambioRol detalleDo = new DetalleCambioRol();
            DetalleCambioRol detalleDatoNuevos = new DetalleCambioRol();

            if (cambioGerente)
            {
                if (evaluadorAnterior != null)
                    detalleDo.CodEvaluador = evaluadorAnterior.CODEMPLEADOROL.ToString();
                if (evaluadorNuevo != null)
                    detalleDatoNuevos.CodEvaluador = evaluadorNuevo.CodEmpleadoPadre.ToString();

                // Every active evaluator row is set to 0 instead of being deleted, then a new
                // active row is added only when a current evaluator exists; with none, the header
                // is left without an active evaluator.
                _evaluacionEmpleado3BD.ActualizarEstadoEmpleadoRol(codEvaluacion, codEmpleado, secuencia, (decimal)EvaluacionRol.Evaluador, 0);
                if (evaluadorNuevo != null)
                    InsertarEmpleadoRol(evaluacionEmpleado3, evaluadorNuevo.CodEmpleadoPadre, (EvaluacionRol)EvaluacionRol.Evaluador);

                // A finished or annulled record is moved to state CorreccionCalificacion when its
                // evaluator changes.
                if (evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.Culminada
                    || evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.AnuladaSeguimiento)
                    ActualizarGerenteEstado(codEvaluacion, codEmpleado, secuencia, EvaluacionEstadoGerentes.CorreccionCalificacion);

                mensaje += $"Se modificó el evaluador del gerente.{Environment.NewLine}";
            }

            if (cambioSubalternos)
            {
                // At most the first 20 codes of each side are stored in the change detail, while
                // every current subordinate is inserted as a role row.
                if (!subalternosRegistrados.EstaVacia())
                    detalleDo.CodSubAlternos = subalternosRegistrados.Select(x => x.CODEMPLEADOROL.ToString()).Take(20).ToList();

                if (!subalternosNuevoList.EstaVacia())
                    detalleDatoNuevos.CodSubAlternos = subalternosNuevoList.Select(x => x.CodEmpleado.ToString()).Take(20).ToList();

                _evaluacionEmpleado3BD.ActualizarEstadoEmpleadoRol(codEvaluacion, codEmpleado, secuencia, (decimal)EvaluacionRol.Subalterno, 0);

                if (!subalternosNuevoList.EstaVacia())
                {
                    foreach (var subalterno in subalternosNuevoList)
                        InsertarEmpleadoRol(evaluacionEmpleado3, subalterno.CodEmpleado, (EvaluacionRol)EvaluacionRol.Subalterno);
                }

                mensaje += $"Se modificaron los subalternos del gerente.";
            }

            // When neither side changed, nothing has been written and the method throws instead of
            // returning an empty message.
            if (cambioGerente || cambioSubalternos)
            {
                using (var e2prc = new EvaluacionEmpleado2Prc(Motor))
                {
                    // A separate EvaluacionEmpleado2Prc is opened and disposed for this one motive
                    // record; the motive is dated with the local current time.
                    var codMotivoCambio = e2prc.ObtenerCodMotivoCambio(MotivoCambioOpciones.CambioEvaluadorYSubalternos);
                    e2prc.InsertarMotivoCambio(codEvaluacion, codEmpleado, secuencia, codMotivoCambio, DateTime.Now, detalleDatoNuevos, detalleDo);
                }
            }
            else
            {
                throw new ApplicationException("No tiene cambios pendientes de evaluador o subalternos");
            }

            return mensaje;
        }

        /// <summary>
        /// Bulk assignment of every Gerentes candidate of an evaluation, writing progress into the
        /// process-status record: "P" while working, "T" with the final summary, and "E" with the
        /// message when an exception escapes the loop.
        /// </summary>
        public void AsignarGerentes(long codProcesoEstado, decimal codEvaluacion)
        {
            try
            {
                int totalErrores = 0;
                int totalInsertados = 0;
                decimal porcentaje;
                porcentaje = 0;

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos.", porcentaje);

                // Cargar los datos
                List<EvaluacionEmpleadoGerente> evaluacionGerenteList = ObtenerGerentes(codEvaluacion, 0);

                // ObtenerGerentes returns null, not an empty list, when its query finds no
                // candidate.
                if (evaluacionGerenteList.EstaVacia())
                {
                    _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", "No hay empleados que cumplan con los criterios para ser asignados a la evaluación " + codEvaluacion.ToString() + ". Proceso Terminado.", 100);
                    return;
                }

                StringBuilder sbErrores = new StringBuilder();

                // Insert permission is checked once for the whole batch, which is why the inserts
                // below pass validarSeguridad: false.
                Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "I");

                EvaluacionEmpleado3_MED evaluacionEmpleado3;

                int k = 1;
                int n = evaluacionGerenteList.Count;
                foreach (EvaluacionEmpleadoGerente gerente in evaluacionGerenteList)
                {
                    evaluacionEmpleado3 = gerente.EvaluacionEmpleado3_MED;

                    // Integer division truncates before conversion to decimal: with n = 3 the
                    // values are 33, 66 and 100. Status is written only for the first item, every
                    // tenth and the last.
                    porcentaje = (k * 100 / n);
                    if (k == 1 || k % 10 == 0 || k == n)
                        _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", "CodEvaluacion = " + codEvaluacion.ToString() + ", Asignando CodEmpleado = " + evaluacionEmpleado3.CODEMPLEADO.ToString(), porcentaje);
                    k++;

                    // Each employee runs in its own try, so a failure is counted, described in
                    // sbErrores with the employee code and message, and the loop moves on.
                    try
                    {
                        evaluacionEmpleado3.SECUENCIA = _evaluacionEmpleado3BD.ObtenerSecuenciaActual(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO) + 1;
                        _evaluacionEmpleado3BD.Insertar(evaluacionEmpleado3, validarSeguridad: false);

                        if (!gerente.EvaluacionEmpleadoRolLista.EstaVacia())
                        {
                            foreach (var ger in gerente.EvaluacionEmpleadoRolLista)
                                InsertarEmpleadoRol(evaluacionEmpleado3, ger.CODEMPLEADOROL, (EvaluacionRol)ger.CODEVALUACIONROL, validarSeguridad: false);
                        }

                        totalInsertados++;
                    }
                    catch (Exception ex)
                    {
                        totalErrores++;
                        sbErrores.Append(string.Format("{0}No fue posible agregar el codempleado: {1} ({2}).", Environment.NewLine, evaluacionEmpleado3.CODEMPLEADO, ex.Message));
                    }
                }

                // After at least one item porcentaje holds 100 from the last iteration; the
                // summary gives inserted against candidates plus all collected errors.
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", string.Format(". Se han asignado {0} de {1} empleados que cumplen los criterios. Proceso Terminado. {2}", totalInsertados, n, sbErrores.ToString()), porcentaje);
            }
            catch (Exception ex)
            {
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "E", ex.Message ?? "", 100);
            }
        }

        /// <summary>
        /// Computes the Gerentes candidates of an evaluation, each with its current evaluator and
        /// subordinates as prepared role rows; the result is null when the query returns nothing.
        /// </summary>
        public List<EvaluacionEmpleadoGerente> ObtenerGerentes(decimal codEvaluacion, decimal codEmpleado = 0)
        {
            string clase = string.Empty;
            string tipo = string.Empty;
            string condicionDatos = string.Empty;
            string vinculacionMotivoNoAplica = string.Empty;
            string noAplicaEvaluar = string.Empty;
            decimal mesesVigencia;
            mesesVigencia = 0;
            int diasEvaluados = 0;

            using (var evaPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacion = evaPrc.SeleccionarModelo(codEvaluacion);
                // Criteria for the Gerentes class and type come back through the ref parameters;
                // the candidate query then combines them with the evaluation's start and end
                // dates, and passes codEmpleado through unchanged.
                evaPrc.ObtenerCriteriosEvaluacion(CodEvaluacionClaseGerentes, CodEvaluacionTipoGerentes, ref clase, ref tipo, ref mesesVigencia, ref condicionDatos, ref diasEvaluados, ref vinculacionMotivoNoAplica, ref noAplicaEvaluar);

                var ListaVinculacion = _evaluacionEmpleado3BD.ObtenerGerentes(codEvaluacion, 1, evaluacion.FECHAINI, evaluacion.FECHAFIN, diasEvaluados,
                                                                                vinculacionMotivoNoAplica, clase, mesesVigencia, noAplicaEvaluar, codEmpleado);

                List<EvaluacionEmpleadoGerente> evaluacionEmpleadoGerenteTotal = null;
                if (!ListaVinculacion.EstaVacia())
                {
                    evaluacionEmpleadoGerenteTotal = new List<EvaluacionEmpleadoGerente>();
                    EvaluacionEmpleadoGerente gerente = null;
                    List<EvaluacionEmpleadoRol_MED> evaluacionEmpleadoRolLista = null;
                    EquipoTrabajo evaluador = null;
                    List<EquipoTrabajo> subAlternoList = null;

                    foreach (var vinculacion in ListaVinculacion)
                    {
                        // The header returned by the query is the record that will be inserted;
                        // CODEVALUADOR is set on it when a current evaluator is found.
                        gerente = new EvaluacionEmpleadoGerente() { EvaluacionEmpleado3_MED = vinculacion };

                        evaluacionEmpleadoRolLista = new List<EvaluacionEmpleadoRol_MED>();

                        // Evaluador
                        evaluador = _evaluacionEmpleado3BD.ObtenerEvaluador(vinculacion.CODEMPLEADO);
                        if (evaluador != null)
                        {
                            gerente.EvaluacionEmpleado3_MED.CODEVALUADOR = evaluador.CodEmpleadoPadre;
                            evaluacionEmpleadoRolLista.Add(new EvaluacionEmpleadoRol_MED() { CODEMPLEADOROL = evaluador.CodEmpleadoPadre, CODEVALUACIONROL = (decimal)EvaluacionRol.Evaluador });
                        }

                        // Subalternos
                        subAlternoList = _evaluacionEmpleado3BD.ObtenerSubAlternos(vinculacion.CODEMPLEADO);
                        if (!subAlternoList.EstaVacia())
                        {
                            // The comma-separated text matches what InsertarGerente later splits
                            // back into subordinate role rows.
                            gerente.SubalternoListaSeparadaPorComa = string.Join(",", subAlternoList.Select(x => x.CodEmpleado));
                            evaluacionEmpleadoRolLista.AddRange(subAlternoList.Select(x => new EvaluacionEmpleadoRol_MED() { CODEMPLEADOROL = x.CodEmpleado, CODEVALUACIONROL = (decimal)EvaluacionRol.Subalterno }));
                        }

                        // The role list is assigned only when at least one role was found;
                        // otherwise the property keeps whatever a new EvaluacionEmpleadoGerente
                        // holds.
                        if (evaluacionEmpleadoRolLista.Count > 0)
                            gerente.EvaluacionEmpleadoRolLista = evaluacionEmpleadoRolLista;

                        evaluacionEmpleadoGerenteTotal.Add(gerente);
                    }
                }

                return evaluacionEmpleadoGerenteTotal;
            }
        }


        public EmpleadoInfoLaboral ObtenerInformacionLaboral(decimal numVinculacion, decimal vinculacionDet)
        {
            return _evaluacionEmpleado3BD.ObtenerInformacionLaboral(numVinculacion, vinculacionDet);
        }

        public bool EsEDGerenteEmpleado(decimal codEmpleado)
        {
            return _evaluacionEmpleado3BD.EsEDGerenteEmpleado(codEmpleado);
        }

        public bool EsEDGerenteEvaluador(decimal codEmpleado)
        {
            return _evaluacionEmpleado3BD.EsEDGerenteEvaluador(codEmpleado);
        }

        /// <summary>
        /// Builds the page header: evaluation dates as short-date strings in the current culture,
        /// the evaluator from the first active role-1 row (left empty when none), and the employee,
        /// state, position and dependency of the header.
        /// </summary>
        public GerenteEncabezado CargarGerentesEncabezado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (var evaPrc = new EvaluacionPrc(Motor))
            {
                ClasesGeneralesPrc validacion = new ClasesGeneralesPrc(Motor);
                Evaluacion_MED evaluacion = evaPrc.SeleccionarModelo(codEvaluacion);
                EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);
                EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = SeleccionarEmpleadoRol(codEvaluacion, codEmpleado, secuencia, activo: true).FirstOrDefault(x => x.CODEVALUACIONROL == 1);

                EmpleadoInfoLaboral empleadoInfoLaboral = ObtenerInformacionLaboral(evaluacionEmpleado3.NUMVINCULACION, evaluacionEmpleado3.VINCULACIONDET);

                GerenteEncabezado vm = new GerenteEncabezado()
                {
                    CodEvaluacion = evaluacion.CODEVALUACION.ToString(),
                    Evaluacion = evaluacion.EVALUACION,
                    FechaIni = evaluacion.FECHAINI.ToShortDateString(),
                    FechaFin = evaluacion.FECHAFIN.ToShortDateString(),
                    FechaCierre = evaluacion.FECHACIERRE.ToShortDateString(),
                };

                if (evaluacionEmpleadoRol != null)
                {
                    vm.CodEvaluador = evaluacionEmpleadoRol.CODEMPLEADOROL.ToString();
                    vm.Evaluador = validacion.ValidarEmpleado(evaluacionEmpleadoRol.CODEMPLEADOROL.ToString(), false);
                }

                vm.CodEmpleado = evaluacionEmpleado3.CODEMPLEADO.ToString();
                vm.Empleado = validacion.ValidarEmpleado(evaluacionEmpleado3.CODEMPLEADO.ToString(), false);
                vm.EvaluacionEstado = validacion.ValidarEvaluacionEstado(evaluacionEmpleado3.CODEVALUACIONESTADO.ToString(), false);
                vm.CargoEmpresa = empleadoInfoLaboral.CargoEmpresa;
                vm.Dependencia = empleadoInfoLaboral.Dependencia;

                return vm;
            }
        }

        /// <summary>
        /// Stores the run parameters and the process id in fields for a later
        /// EjecutarActualizacionGerentes on this same instance; no validation happens here.
        /// </summary>
        public void InicializarActualizacionGerentes(long codProceso, decimal codEvaluacion, decimal codEvaluadorActual, decimal codEvaluadorNuevo)
        {
            _paramActualizacionEvaluadorGerentes = new ParamActualizacionEvaluadorGerentes()
            { CodEvaluacion = codEvaluacion, CodEvaluadorActual = codEvaluadorActual, CodEvaluadorNuevo = codEvaluadorNuevo };
            _codProcesoEstado = codProceso;
        }

        /// <summary>
        /// Creates a new process-status record with the code "AMEG", marks it "P" at 0 percent,
        /// stores the parameters and returns the process id for the caller to follow.
        /// </summary>
        public long InicializarActualizacionGerentes(decimal codEvaluacion, decimal codEvaluadorActual, decimal codEvaluadorNuevo)
        {
            long codProceso = _procesoEstadoPrc.Nuevo("Iniciar la actualizacion masiva de los evaluadores de la evaluación = " + codEvaluacion.ToString(), "AMEG");

            _procesoEstadoPrc.EstadoSet(codProceso, "P", "Proceso configurado", 0);
            InicializarActualizacionGerentes(codProceso, codEvaluacion, codEvaluadorActual, codEvaluadorNuevo);
            return codProceso;
        }

        /// <summary>
        /// Its signature suits delegates that pass a single object, such as thread-pool callbacks;
        /// the argument is ignored.
        /// </summary>
        public void EjecutarActualizacionGerentes(object obj)
        {
            EjecutarActualizacionGerentes();
        }
        /// <summary>
        /// Moves every Gerentes header of the stored evaluation from the current evaluator to the
        /// new one, reporting progress like AsignarGerentes; rows that fail are counted and
        /// described without stopping the run.
        /// </summary>
        public void EjecutarActualizacionGerentes()
        {
            int sinErrores = 0;
            int conErrores = 0;
            decimal porcentaje;
            porcentaje = 0;

            StringBuilder sbErrores = new StringBuilder();
            try
            {
                // Raised inside the try, so an identical pair ends the process with status "E" and
                // this message.
                if (_paramActualizacionEvaluadorGerentes.CodEvaluadorActual == _paramActualizacionEvaluadorGerentes.CodEvaluadorNuevo)
                    throw new ApplicationException("El evaluador nuevo debe ser diferente al evaluador actual");

                // Cargar los datos
                List<EvaluacionEmpleado3_MED> listaEmpleados = _evaluacionEmpleado3BD.ObtenerGerentesXEvaluador(_paramActualizacionEvaluadorGerentes.CodEvaluacion, _paramActualizacionEvaluadorGerentes.CodEvaluadorActual);

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", " CodEvaluacion = " + _paramActualizacionEvaluadorGerentes.CodEvaluacion.ToString() + " Procesando Datos.", porcentaje);

                //Actualizar los datos

                int k = 1;
                int n = listaEmpleados.Count;
                // An empty result closes the process as "T" at 100 percent before any permission
                // check or write.
                if (n == 0)
                {
                    _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "T", "No hay empleados que cumplan con los criterios para ser actualizados. Proceso Terminado.", 100);
                    return;
                }

                // Insert permission on the role table is checked once, matching the per-row
                // inserts with validarSeguridad: false.
                Motor.Seguridad.Permiso("EvaluacionEmpleadoRol_TED", "I");

                foreach (EvaluacionEmpleado3_MED evaluacionEmpleado3 in listaEmpleados)
                {
                    porcentaje = (k * 100 / n);
                    if (k == 1 || k % 10 == 0 || k == n)
                        _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "P", "CodEvaluacion = " + _paramActualizacionEvaluadorGerentes.CodEvaluacion.ToString() + ", Asignando CodEmpleado = " + evaluacionEmpleado3.CODEMPLEADO.ToString(), porcentaje);
                    k++;

                    try
                    {
                        // Validar que el evaluador sea evaluador del gerente actual
                        bool esEvaluadorActual = _evaluacionEmpleado3BD.EsEvaluador(evaluacionEmpleado3.CODEMPLEADO, _paramActualizacionEvaluadorGerentes.CodEvaluadorNuevo);

                        if (!esEvaluadorActual)
                            throw new ApplicationException(string.Format("El empleado no es subalterno del evaluador con código {0}", _paramActualizacionEvaluadorGerentes.CodEvaluadorNuevo));


                        DetalleCambioRol detalleDo = new DetalleCambioRol() { CodEvaluador = _paramActualizacionEvaluadorGerentes.CodEvaluadorActual.ToString() };
                        DetalleCambioRol detalleDatoNuevos = new DetalleCambioRol() { CodEvaluador = _paramActualizacionEvaluadorGerentes.CodEvaluadorNuevo.ToString() };

                        // Order per row: deactivate all active evaluator rows, insert the new one,
                        // reset a finished or annulled state to CorreccionCalificacion, then
                        // record the change motive with old and new evaluator codes.
                        _evaluacionEmpleado3BD.ActualizarEstadoEmpleadoRol(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO, evaluacionEmpleado3.SECUENCIA, (decimal)EvaluacionRol.Evaluador, 0);
                        InsertarEmpleadoRol(evaluacionEmpleado3, _paramActualizacionEvaluadorGerentes.CodEvaluadorNuevo, (EvaluacionRol)EvaluacionRol.Evaluador, validarSeguridad: false);

                        if (evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.Culminada
                             || evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)EvaluacionEstado.AnuladaSeguimiento)
                            ActualizarGerenteEstado(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO, evaluacionEmpleado3.SECUENCIA, EvaluacionEstadoGerentes.CorreccionCalificacion);

                        // Unlike RecrearGerente, the shared _evaluacionEmpleado2Prc is used for
                        // the motive, so the loop opens no new helper per row.
                        var codMotivoCambio = _evaluacionEmpleado2Prc.ObtenerCodMotivoCambio(MotivoCambioOpciones.CambioEvaluadorYSubalternos);

                        _evaluacionEmpleado2Prc.InsertarMotivoCambio(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO, evaluacionEmpleado3.SECUENCIA, codMotivoCambio, DateTime.Now, detalleDatoNuevos, detalleDo);

                        sinErrores++;
                    }
                    catch (Exception ex)
                    {
                        conErrores++;
                        sbErrores.Append(string.Format("{0}No fue posible Actualizar el codempleado: {1} ({2}).", Environment.NewLine, evaluacionEmpleado3.CODEMPLEADO, ex.Message));
                    }
                }

                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "T", string.Format(". Se han actualizado {0} de {1} empleados que cumplen los criterios. Proceso Terminado. {2}", sinErrores, n, sbErrores.ToString()), porcentaje);
            }
            catch (Exception ex)
            {
                _procesoEstadoPrc.EstadoSet(_codProcesoEstado, "E", ex.Message ?? "", 100);
            }
        }

        public string ObtenerEscala(decimal codEvaluacionClase, decimal codEvaluacionTipo, decimal valor)
        {
            return _evaluacionEmpleado3BD.ObtenerEscala(codEvaluacionClase, codEvaluacionTipo, valor);
        }

        /// <summary>
        /// Days between the header's FECHAINI and FECHAFIN as Fecha.DiferenciaDias counts them;
        /// ObtenerDiasEvaluadosRamaJudicial returns the same value.
        /// </summary>
        public int ObtenerDiasEvaluadosGerente(EvaluacionEmpleado3_MED evaluacionEmpleado3)
        {
            return Fecha.DiferenciaDias(evaluacionEmpleado3.FECHAINI, evaluacionEmpleado3.FECHAFIN);
        }

        public int ObtenerDiasEvaluadosRamaJudicial(EvaluacionEmpleado3_MED evaluacionEmpleado3)
        {
            return Fecha.DiferenciaDias(evaluacionEmpleado3.FECHAINI, evaluacionEmpleado3.FECHAFIN);
        }
        /// <summary>
        /// Deletes every header, role row and change motive of an evaluation and returns how many
        /// headers there were; it returns 0 and deletes nothing when there are no headers or any
        /// has left the states Proceso and AnuladaSeguimiento.
        /// </summary>
        public int ReversarEvaluacionGerentes(decimal codEvaluacion)
        {
            List<EvaluacionEmpleado3_MED> listaEvaluacionE3 = SeleccionarLista(codEvaluacion);
            if (listaEvaluacionE3.EstaVacia())
            {
                return 0;
            }
            // Example: five headers all in Proceso give 5 and are deleted; if one of them is
            // Culminada the method returns 0 and deletes nothing.
            var existeEvaluacionIniciada = listaEvaluacionE3.Any(x => x.CODEVALUACIONESTADO != (decimal)EvaluacionEstado.Proceso
                                                                            && x.CODEVALUACIONESTADO != (decimal)EvaluacionEstadoGerentes.AnuladaSeguimiento);
            if (existeEvaluacionIniciada)
            {
                return 0;
            }

            int canRegistrosEliminar = listaEvaluacionE3.Count;
            // Role rows are deleted before the headers they belong to; the change motives are
            // removed afterwards through EvaluacionEmpleado2Prc.
            _evaluacionEmpleado3BD.EliminarEmpleadoRol(codEvaluacion);
            _evaluacionEmpleado3BD.Eliminar(codEvaluacion);

            // Eliminar motivos de cambios
            _evaluacionEmpleado2Prc.EliminarMotivoCambio(codEvaluacion);
            return canRegistrosEliminar;
        }
        #region RAMA JUDICIAL

        /// <summary>
        /// Same loading as CargarDatosGerente but with no role rows, dependency or scores; the
        /// evaluator comes only from the header's CODEVALUADOR.
        /// </summary>
        public RamaJudicialViewModel CargarDatosEvaluadosRamaJudicial(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            RamaJudicialViewModel vm = new RamaJudicialViewModel() { EvaluacionRamaJudicial = new EvaluacionRamaJudicial() };
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3 == null)
                throw new ApplicationException("No se encuentra el registro");

            EmpleadoInfoLaboral empleadoInfoLaboral = ObtenerInformacionLaboral(evaluacionEmpleado3.NUMVINCULACION, evaluacionEmpleado3.VINCULACIONDET);

            var validacion = new ClasesGeneralesPrc(Motor);

            vm.Evaluacion = validacion.ValidarEvaluacion(codEvaluacion.ToString(), false);
            vm.Empleado = validacion.ValidarEmpleado(codEmpleado.ToString(), false);
            vm.CargoEmpresa = empleadoInfoLaboral.CargoEmpresa;
            vm.Grado = empleadoInfoLaboral.Grado;

            if (evaluacionEmpleado3.CODEVALUADOR != null)
                vm.Evaluador = validacion.ValidarEmpleado(evaluacionEmpleado3.CODEVALUADOR.Value.ToString(), false);

            vm.EvaluacionEstado = validacion.ValidarEvaluacionEstado(evaluacionEmpleado3.CODEVALUACIONESTADO.ToString(), false);
            vm.EvaluacionRamaJudicial.EvaluacionEmpleado3_MED = evaluacionEmpleado3;
            vm.DiasEvaluados = ObtenerDiasEvaluadosGerente(evaluacionEmpleado3);

            return vm;
        }

        /// <summary>
        /// Saves the header through a dedicated BD update for RamaJudicial records rather than the
        /// general Actualizar.
        /// </summary>
        public void ActualizarEvaluadosRamaJudicial(RamaJudicialViewModel ramaJudicialViewModel)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = ramaJudicialViewModel.EvaluacionRamaJudicial.EvaluacionEmpleado3_MED;
            _evaluacionEmpleado3BD.ActualizarEvaluadosRamaJudicial(evaluacionEmpleado3);
        }

        public List<EvaluacionEmpleado3FiltroResultado> CargarFiltroEvaluadoRamaJudicial(EvaluacionEmpleado3Filtro evaluacionEmpleado3Filtro, out string sqlWhere)
        {
            return _evaluacionEmpleado3BD.CargarFiltroEvaluadoRamaJudicial(evaluacionEmpleado3Filtro, out sqlWhere);
        }

        /// <summary>
        /// Inserts one RamaJudicial header after the same active and eligibility checks as
        /// InsertarGerente, without any role rows.
        /// </summary>
        public void InsertarEvaluadosRamaJudicial(RamaJudicialViewModel ramaJudicialViewModel)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = ramaJudicialViewModel.EvaluacionRamaJudicial.EvaluacionEmpleado3_MED;

            if (ExisteActivo(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO))
                throw new ApplicationException("EL empleado ya ha sido asignado a la evaluación seleccionada");

            List<EvaluacionRamaJudicial> evaluacionRamaJudicialTotal = ObtenerEvaluadosRamaJudicial(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO);
            if (evaluacionRamaJudicialTotal.EstaVacia())
                throw new ApplicationException("El empleado no cumple con los criterios necesarios para ser asignado a la evaluación seleccionada");

            // The creation date keeps only the day, e.g. any time on a given day becomes midnight
            // of that day, and it replaces whatever the view model held.
            var fi = DateTime.Now;
            var fechaCreacion = new DateTime(fi.Year, fi.Month, fi.Day);

            evaluacionEmpleado3.FECHACREACION = fechaCreacion;
            evaluacionEmpleado3.SECUENCIA = _evaluacionEmpleado3BD.ObtenerSecuenciaActual(evaluacionEmpleado3.CODEVALUACION, evaluacionEmpleado3.CODEMPLEADO) + 1;
            _evaluacionEmpleado3BD.Insertar(evaluacionEmpleado3, validarSeguridad: true);
        }

        /// <summary>
        /// Computes the RamaJudicial candidates of an evaluation from its configuration, merging
        /// each employee's linkage records into one candidate; null when the query returns nothing,
        /// and an empty list when records exist but none meets the service time.
        /// </summary>
        public List<EvaluacionRamaJudicial> ObtenerEvaluadosRamaJudicial(decimal codEvaluacion, decimal codEmpleado = 0)
        {
            using (var evaPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacion = evaPrc.SeleccionarModelo(codEvaluacion);
                // The configuration row is chosen by CodClaseRamaJudicial and the evaluation's own
                // type, and supplies the lists and base codes the query and
                // ObtenerRegistroUnicoEvaluado need.
                RamaJudicialConfiguracion_MED configuracion = evaPrc.SeleccionarModeloRamaJudicial(CodClaseRamaJudicial, evaluacion.CODEVALUACIONTIPO);

                var ListaVinculacion = _evaluacionEmpleado3BD.ObtenerEvaluadosRamaJudicial(codEvaluacion, 1, evaluacion.FECHAINI, evaluacion.FECHAFIN,
                    configuracion.CODEVALUACIONMOTIVO, configuracion.CODESQUEMALISTA, configuracion.CODNOMBRAMIENTOLISTA, configuracion.CARGOTIPOLISTA,
                        configuracion.CODCARGOEMPRESALISTA, configuracion.CODNATURALEZALISTA, codEmpleado);

                List<EvaluacionRamaJudicial> vinculacionTotal = null;

                if (!ListaVinculacion.EstaVacia())
                {
                    vinculacionTotal = new List<EvaluacionRamaJudicial>();
                    // Records are grouped per employee: days are summed record by record, the
                    // start is the earliest FECHAINI and the end the latest FECHAFIN. Example: two
                    // records of 100 and 150 days give 250 days spanning from the first start to
                    // the last end; records that share days count those days twice.
                    var grupo = ListaVinculacion
                                    .GroupBy(item => item.CODEMPLEADO)
                                    .Select(g => new
                                    {
                                        CodEmpleado = g.Key,
                                        CantidadDias = g.Sum(x => Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN)),
                                        FechaIni = g.Min(x => x.FECHAINI),
                                        FechaFin = g.Max(x => x.FECHAFIN)
                                    });

                    foreach (var item in grupo)
                    {
                        // Only employees whose summed days reach TIEMPOSERVICIO qualify; with
                        // TIEMPOSERVICIO 200 the 250-day example above qualifies, a single 150-day
                        // record does not.
                        if (item.CantidadDias >= configuracion.TIEMPOSERVICIO)
                        {
                            // One representative linkage as of the evaluation's end date supplies
                            // NUMVINCULACION and VINCULACIONDET for the new header.
                            VinculacionEvaluado vinculacionEvaluado = ObtenerRegistroUnicoEvaluado(item.CodEmpleado, evaluacion.FECHAFIN, configuracion.CODNOMBRAMIENTOBASE, configuracion.CODNATURALEZABASE);
                            vinculacionTotal.Add(new EvaluacionRamaJudicial()
                            {
                                EvaluacionEmpleado3_MED = new EvaluacionEmpleado3_MED()
                                {
                                    CODEVALUACION = evaluacion.CODEVALUACION,
                                    CODEMPLEADO = item.CodEmpleado,
                                    CODEVALUADOR = null,
                                    NUMVINCULACION = vinculacionEvaluado.NumVinculacion,
                                    VINCULACIONDET = vinculacionEvaluado.Vinculaciondet,
                                    CODEVALUACIONMOTIVO = configuracion.CODEVALUACIONMOTIVO,
                                    CODEVALUACIONESTADO = (decimal)EvaluacionEstado.Proceso,
                                    FECHAINI = item.FechaIni,
                                    FECHAFIN = item.FechaFin,
                                    FECHACREACION = DateTime.Now
                                }
                            });
                        }
                    }
                }

                return vinculacionTotal;
            }
        }

        public VinculacionEvaluado ObtenerRegistroUnicoEvaluado(decimal codEmpleado, DateTime fechaFin, string codNombramientoBase, string codNaturalezaBase)
        {
            return _evaluacionEmpleado3BD.ObtenerRegistroUnicoEvaluado(codEmpleado, fechaFin, codNombramientoBase, codNaturalezaBase);
        }

        /// <summary>
        /// Refused for historical evaluations; stores the annulment reason and observations through
        /// Actualizar, then sets state AnuladaSeguimiento in a second call.
        /// </summary>
        public void AnularEvaluadoRamaJudicial(AnularEvaluadosRamaJudicialViewModel anularEvaluadosRamaJudicialViewModel)
        {
            if (EsEvaluacionHistorica(anularEvaluadosRamaJudicialViewModel.CodEvaluacion))
                throw new ApplicationException("No se puede anular un registro de una evaluación historica");

            EvaluacionEmpleado3_MED evaluacionEmpleado3 = Seleccionar(anularEvaluadosRamaJudicialViewModel.CodEvaluacion, anularEvaluadosRamaJudicialViewModel.CodEmpleado, anularEvaluadosRamaJudicialViewModel.Secuencia);

            evaluacionEmpleado3.CODMOTIVOANULACION = anularEvaluadosRamaJudicialViewModel.CodMotivo;
            evaluacionEmpleado3.OBSERVACIONESANULACION = anularEvaluadosRamaJudicialViewModel.ObservacionesAnulacion;

            Actualizar(evaluacionEmpleado3);

            _evaluacionEmpleado3BD.ActualizarEstado(anularEvaluadosRamaJudicialViewModel.CodEvaluacion, anularEvaluadosRamaJudicialViewModel.CodEmpleado, anularEvaluadosRamaJudicialViewModel.Secuencia, (decimal)EvaluacionEstadoGerentes.AnuladaSeguimiento);
        }

        /// <summary>
        /// Same batch pattern as AsignarGerentes, with the same status codes, percentages and
        /// per-employee error handling, but each candidate becomes only a header row.
        /// </summary>
        public void AsignarEvaluadosRamaJudicial(long codProcesoEstado, decimal codEvaluacion)
        {
            try
            {
                int totalErrores = 0;
                int totalInsertados = 0;
                decimal porcentaje;
                porcentaje = 0;

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", " CodEvaluacion = " + codEvaluacion.ToString() + " Procesando Datos.", porcentaje);

                // Cargar los datos
                List<EvaluacionRamaJudicial> evaluacionRamaJudicialList = ObtenerEvaluadosRamaJudicial(codEvaluacion, 0);

                if (evaluacionRamaJudicialList.EstaVacia())
                {
                    _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", "No hay empleados que cumplan con los criterios para ser asignados a la evaluación " + codEvaluacion.ToString() + ". Proceso Terminado.", 100);
                    return;
                }

                StringBuilder sbErrores = new StringBuilder();

                Motor.Seguridad.Permiso("EvaluacionEmpleado3_TED", "I");

                int k = 1;
                int n = evaluacionRamaJudicialList.Count;
                foreach (EvaluacionRamaJudicial evaluacionRamaJudicial in evaluacionRamaJudicialList)
                {
                    porcentaje = (k * 100 / n);
                    if (k == 1 || k % 10 == 0 || k == n)
                        _procesoEstadoPrc.EstadoSet(codProcesoEstado, "P", "CodEvaluacion = " + codEvaluacion.ToString() + ", Asignando CodEmpleado = " + evaluacionRamaJudicial.EvaluacionEmpleado3_MED.CODEMPLEADO.ToString(), porcentaje);
                    k++;

                    try
                    {
                        // Each header gets the next sequence for its evaluation and employee just
                        // before its insert.
                        evaluacionRamaJudicial.EvaluacionEmpleado3_MED.SECUENCIA = _evaluacionEmpleado3BD.ObtenerSecuenciaActual(evaluacionRamaJudicial.EvaluacionEmpleado3_MED.CODEVALUACION, evaluacionRamaJudicial.EvaluacionEmpleado3_MED.CODEMPLEADO) + 1;
                        _evaluacionEmpleado3BD.Insertar(evaluacionRamaJudicial.EvaluacionEmpleado3_MED, validarSeguridad: false);
                        totalInsertados++;
                    }
                    catch (Exception ex)
                    {
                        totalErrores++;
                        sbErrores.Append(string.Format("{0}No fue posible agregar el codempleado: {1} ({2}).", Environment.NewLine, evaluacionRamaJudicial.EvaluacionEmpleado3_MED.CODEMPLEADO, ex.Message));
                    }
                }

                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "T", string.Format(". Se han asignado {0} de {1} empleados que cumplen los criterios. Proceso Terminado. {2}", totalInsertados, n, sbErrores.ToString()), porcentaje);
            }
            catch (Exception ex)
            {
                _procesoEstadoPrc.EstadoSet(codProcesoEstado, "E", ex.Message ?? "", 100);
            }
        }

        /// <summary>
        /// Same guard and return value as ReversarEvaluacionGerentes, but only headers and change
        /// motives are deleted, since RamaJudicial records carry no role rows.
        /// </summary>
        public int ReversarEvaluadosRamaJudicial(decimal codEvaluacion)
        {
            List<EvaluacionEmpleado3_MED> listaEvaluacionE3 = SeleccionarLista(codEvaluacion);
            if (listaEvaluacionE3.EstaVacia())
            {
                return 0;
            }
            var existeEvaluacionIniciada = listaEvaluacionE3.Any(x => x.CODEVALUACIONESTADO != (decimal)EvaluacionEstado.Proceso
                                                                            && x.CODEVALUACIONESTADO != (decimal)EvaluacionEstadoGerentes.AnuladaSeguimiento);
            if (existeEvaluacionIniciada)
            {
                return 0;
            }
            int canRegistrosEliminar = listaEvaluacionE3.Count;
            _evaluacionEmpleado3BD.Eliminar(codEvaluacion);

            // Eliminar motivos de cambios
            _evaluacionEmpleado2Prc.EliminarMotivoCambio(codEvaluacion);
            return canRegistrosEliminar;
        }

        public string RecrearEvaluadosRamaJudicial(decimal codEvaluacion, decimal codEmpleado, decimal secuencia) { 
            return "";
        }
        #endregion
    }
}
