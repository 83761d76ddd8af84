/*
 * Loads view models for grading an employee's evaluation, for editing a deliverable (called
 * entregable in the code) with its activities, and for evidence and improvement plans, and writes
 * the grades back. Almost every read and write goes through the data-access object
 * _evaluacionAdmProvisionalELBD, built in the constructor from the inherited Motor. Short-lived
 * EvaluacionPrc and EvaluacionAdmProvisionalPrc instances supply the evaluation header and the
 * employee-evaluation row. Every record is keyed by evaluation code, employee code and sequence,
 * with group, type (deliverable), attribute, activity, evidence and file codes below that key.
 * Write paths check that the caller is the stored evaluator, then read what already exists so that
 * each record is either updated or inserted. New evidence, file and plan codes are taken as one
 * more than a value queried from the store.
 */
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Combines the data-access object and a second process object on top of the Motor inherited
    /// from BasePrc. Instances own both helpers, so they must be disposed for those helpers to be
    /// released.
    /// </summary>
    public class EvaluacionAdmProvisionalELPrc : BasePrc
    {
        #region Miembros

        /// <summary>
        /// Data-access object used by nearly every method. It is created once per instance with
        /// Motor and four decimal codes, and it is disposed in Dispose.
        /// </summary>
        private EvaluacionAdmProvisionalELBD _evaluacionAdmProvisionalELBD;

        /// <summary>
        /// Long-lived process instance used only by EliminarActividad and EliminarEntregable for
        /// the evaluator check. The other methods open their own EvaluacionAdmProvisionalPrc inside
        /// a using block.
        /// </summary>
        private EvaluacionAdmProvisionalPrc _evaluacionAdmProvisionalPrc;

        #endregion Miembros

        #region Constructores

        /// <summary>
        /// The base constructor runs first, so Motor is already available when the configuration
        /// reads and helper constructions below need it.
        /// </summary>
        public EvaluacionAdmProvisionalELPrc(EVROLIN.HG.BD.Motor MotorPrc)
            : base(MotorPrc)
        {
            // Each of the four codes is read through Motor.LeerConfiguracion with a numeric key
            // and a string second argument, then converted with Convert.ToDecimal. A non-numeric
            // value makes the constructor throw before either helper object exists.
            decimal codTipoCalifCualitativa = Convert.ToDecimal(Motor.LeerConfiguracion(6196, "1"));
            decimal codTipoCalifCuantitativa = Convert.ToDecimal(Motor.LeerConfiguracion(6197, "8"));
            decimal codTipoCalifCualitativaElPlus = Convert.ToDecimal(Motor.LeerConfiguracion(9440, "1"));
            decimal codTipoCalifCuantitativaElPlus = Convert.ToDecimal(Motor.LeerConfiguracion(9441, "36"));
            // The four codes are read once per instance and handed to the data-access constructor
            // as decimal values.
            _evaluacionAdmProvisionalELBD = new EvaluacionAdmProvisionalELBD(Motor, codTipoCalifCualitativa, codTipoCalifCuantitativa, codTipoCalifCualitativaElPlus, codTipoCalifCuantitativaElPlus);

            _evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor);
        }

        /// <summary>
        /// Follows the usual dispose pattern: the owned helpers are disposed only when disposing is
        /// true. The fields are cleared in both cases, and then the base class releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluacionAdmProvisionalELBD.Dispose();
                _evaluacionAdmProvisionalPrc.Dispose();
            }

            _evaluacionAdmProvisionalELBD = null;

            _evaluacionAdmProvisionalPrc = null;

            base.Dispose(disposing);
        }

        #endregion Constructores

        #region Metodos Publicos

        /// <summary>
        /// Cargar los filtros de administración provisional de evaluaciones.
        /// </summary>
        /// <param name="evaluacionEmpleadoFiltroEL"></param>
        /// <returns></returns>
        public List<EvaluacionEmpleadoFiltroResultadoEL> CargarFiltro(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL)
        {
            // Forwards the filter unchanged; any filtering or shaping of the result happens in the
            // data-access call.
            List<EvaluacionEmpleadoFiltroResultadoEL> resultado = _evaluacionAdmProvisionalELBD.CargarFiltro(evaluacionEmpleadoFiltroEL);
            return resultado;
        }

        /// <summary>
        /// The esEvaluador flag is passed through untouched; how it narrows the rows is decided by
        /// the data-access method.
        /// </summary>
        public List<EvaluacionEmpleadoFiltroResultadoTyPEL> CargarFiltroTemporalesyProvisionales(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL, bool esEvaluador)
        {
            List<EvaluacionEmpleadoFiltroResultadoTyPEL> resultado = _evaluacionAdmProvisionalELBD.CargarFiltroTemporalesyProvisionales(evaluacionEmpleadoFiltroEL, esEvaluador);
            return resultado;
        }

        /// <summary>
        /// Cargar los datos del evaluado.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <returns></returns>
        public EvaluadoInfoGeneralEL CargarDatosEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // ClasesGeneralesPrc is created without a using block and serves only the
            // ValidarEmpleado lookup below.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            EvaluadoInfoGeneralEL evaluadoInfoGeneralEL = new EvaluadoInfoGeneralEL();

            Evaluacion_MED evaluacionMED;

            // The evaluation header is fetched and its process object disposed before any field is
            // read. The code then uses evaluacionMED without a check, so the header for
            // codEvaluacion is expected to exist.
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
            }

            // CodEvaluacion is taken from the stored header, while CodEmpleado is copied from the
            // argument.
            evaluadoInfoGeneralEL.CodEvaluacion = evaluacionMED.CODEVALUACION;
            evaluadoInfoGeneralEL.CodEmpleado = codEmpleado;

            // The employee code is passed to ValidarEmpleado as text, with the same false second
            // argument used in every ValidarEmpleado call in this class.
            evaluadoInfoGeneralEL.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            evaluadoInfoGeneralEL.Evaluacion = evaluacionMED.EVALUACION;
            // The dates stay as header values here. CargarDatosEvaluar and the evidence and plan
            // loaders instead turn them into culture-dependent short date strings.
            evaluadoInfoGeneralEL.FechaInicioEvaluacion = evaluacionMED.FECHAINI;
            evaluadoInfoGeneralEL.FechaFinEvaluacion = evaluacionMED.FECHAFIN;
            evaluadoInfoGeneralEL.FechaCierreEvaluacion = evaluacionMED.FECHACIERRE;

            // Three lookups share one short-lived process instance. The employee-evaluation row
            // gives NUMVINCULACION and VINCULACIONDET. These two values resolve the company
            // position code, and that code selects the purpose text.
            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);

                string codCargoEmpresa = evaluacionAdmProvisionalPrc.ObtenerCodCargoEmpresa(evaluacionEmpleado3_MED.NUMVINCULACION, evaluacionEmpleado3_MED.VINCULACIONDET);

                // Uses the temporales-y-provisionales purpose query. CargarDatosEvaluar uses
                // ObtenerPropositoCargo instead, and the two are thin wrappers over different
                // data-access calls.
                evaluadoInfoGeneralEL.PropositoEmpleo = ObtenerPropositoCargoTemporalesProvisionales(codCargoEmpresa);

                // CargarDatos supplies the display fields (dependency code and name, position) for
                // the same three-part key.
                EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel = evaluacionAdmProvisionalPrc.CargarDatos(codEvaluacion, codEmpleado, secuencia);

                evaluadoInfoGeneralEL.CodDependencia = evaluacionEmpleado3ViewModel.CodDependencia;
                evaluadoInfoGeneralEL.Cargo = evaluacionEmpleado3ViewModel.CargoEmpresa;
                evaluadoInfoGeneralEL.Dependencia = evaluacionEmpleado3ViewModel.Dependencia;
            }
            return evaluadoInfoGeneralEL;
        }

        /// <summary>
        /// Cargar los datos necesarios para calificar los componentes de una evaluación de un empleado.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <returns></returns>
        public EvaluarViewModel CargarDatosEvaluar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Assembles everything the grading screen needs: header data as strings, employee,
            // component codes, stored observations, position purpose, grade and evaluator history.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            EvaluarViewModel evaluarViewModel = new EvaluarViewModel();

            Evaluacion_MED evaluacionMED;
            EvaluacionCalificacion_MED evaluacionCalificacionMED;

            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
            }

            evaluarViewModel.CodEvaluacion = evaluacionMED.CODEVALUACION;
            evaluarViewModel.CodEmpleado = codEmpleado;
            evaluarViewModel.Secuencia = secuencia;

            evaluarViewModel.Evaluacion = evaluacionMED.EVALUACION;
            // Dates are formatted with ToShortDateString, so their text depends on the current
            // culture.
            evaluarViewModel.FechaIni = evaluacionMED.FECHAINI.ToShortDateString();
            evaluarViewModel.FechaFin = evaluacionMED.FECHAFIN.ToShortDateString();
            evaluarViewModel.FechaCierre = evaluacionMED.FECHACIERRE.ToShortDateString();

            evaluarViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            // Both component codes are read at call time through LeerConfiguracion with "0" as the
            // second argument. ValidarEvaluar later compares CodComponenteGrupo against
            // CodComponenteLaboral to decide whether the deliverable rules apply.
            evaluarViewModel.CodComponenteLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));
            evaluarViewModel.CodComponenteComportamental = Convert.ToDecimal(Motor.LeerConfiguracion(6192, "0"));

            // Observations are copied only when a calification record already exists; otherwise
            // they keep whatever the new view model holds.
            evaluacionCalificacionMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacion(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionCalificacionMED != null)
            {
                evaluarViewModel.Observaciones1 = evaluacionCalificacionMED.OBSERVACIONES1;
                evaluarViewModel.Observaciones2 = evaluacionCalificacionMED.OBSERVACIONES2;
            }

            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                // The employee-evaluation row is used without a null check, so it must exist for
                // the given key.
                EvaluacionEmpleado3_MED evaluacionEmpleado3MED = evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);

                string codCargoEmpresa = evaluacionAdmProvisionalPrc.ObtenerCodCargoEmpresa(evaluacionEmpleado3MED.NUMVINCULACION, evaluacionEmpleado3MED.VINCULACIONDET);
                // ComponenteLaboral is dereferenced directly, so the view model is expected to
                // create it in its own construction.
                evaluarViewModel.ComponenteLaboral.PropositoCargo = ObtenerPropositoCargo(codCargoEmpresa);

                EvaluacionEmpleado3ViewModel evaluacionEmpleado3ViewModel = evaluacionAdmProvisionalPrc.CargarDatos(codEvaluacion, codEmpleado, secuencia);

                evaluarViewModel.CargoEmpresa = evaluacionEmpleado3ViewModel.CargoEmpresa;
                evaluarViewModel.Grado = evaluacionEmpleado3ViewModel.Grado;

                // The evaluator history is read from the same process instance and with the same
                // key as the other lookups in this block.
                evaluarViewModel.HistorialEvaluadores = evaluacionAdmProvisionalPrc.ObtenerHistorialEvaluadores(codEvaluacion, codEmpleado, secuencia);
            }

            return evaluarViewModel;
        }

        /// <summary>
        /// Cargar los datos necesarios para editar el Entregable.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <returns></returns>
        public EditarViewModel CargarDatosEditar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Prepares the deliverable edit screen: header, employee, group and type codes with
            // their descriptions, the current entregable text and its activities.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            EditarViewModel editarViewModel = new EditarViewModel();

            Evaluacion_MED evaluacionMED;

            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
            }

            editarViewModel.CodEvaluacion = evaluacionMED.CODEVALUACION;
            editarViewModel.CodEmpleado = codEmpleado;
            editarViewModel.Secuencia = secuencia;

            editarViewModel.Evaluacion = evaluacionMED.EVALUACION;
            editarViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            // Calls the public wrapper, and the result is dereferenced without a check, so the
            // deliverable for codAtributoTipo must already exist. The group code is taken from
            // that stored row, not from the caller.
            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
            editarViewModel.CodComponenteGrupo = evaCalAtributoTipoMED.CODATRIBUTOGRUPO;
            editarViewModel.CodComponenteTipo = codAtributoTipo;

            // The group and type descriptions are resolved by passing their codes as text to the
            // ClasesGeneralesPrc validators.
            editarViewModel.ComponenteGrupo = clasesGeneralesPrc.ValidarAtributoGrupo(evaCalAtributoTipoMED.CODATRIBUTOGRUPO.ToString(), false);
            editarViewModel.ComponenteTipo = clasesGeneralesPrc.ValidarAtributoTipo(codAtributoTipo.ToString(), false);

            editarViewModel.Entregable = evaCalAtributoTipoMED.ENTREGABLE;

            // Loads the activities through CargarActividades, the same call Editar uses to capture
            // the old activities before overwriting them.
            editarViewModel.AtributoTipoActividadLista = CargarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
            return editarViewModel;
        }

        /// <summary>
        /// Seleccionar la calificación de un grupo de atributos.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoGrupo"></param>
        /// <returns></returns>
        public EvaCalAtributoGrupo_MED SeleccionarCalificacionAtributoGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            // Thin pass-through. ObtenerPorcentajeEvaluado and ObtenerConsolidadoGrupo call the
            // same data-access method directly and treat a null result as "no group record yet".
            return _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);
        }

        /// <summary>
        /// Seleccionar la calificación de un tipo de atributo..
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <returns></returns>
        public EvaCalAtributoTipo_MED SeleccionarCalificacionAtributoTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // A null result means no deliverable is stored for that type; ValidarEditar, which
            // calls this wrapper, turns that case into an exception.
            return _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
        }

        /// <summary>
        /// Seleccionar la lista de calificaciones de tipos de atributos.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoGrupo"></param>
        /// <returns></returns>
        public List<EvaCalAtributoTipo_MED> SeleccionarCalificacionAtributosTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            // Returns the stored type rows of a group. ObtenerConsolidadoGrupo compares how many
            // rows exist with the expected total before it decides anything.
            return _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributosTipo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);
        }

        /// <summary>
        /// Seleccionar la lista de actividades del entregable.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <returns></returns>
        public List<EvaCalAtributoTipoActividad_MED> SeleccionarCalificacionActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Returns raw activity entities through SeleccionarCalificacionActividades.
            // CargarActividades instead calls SeleccionarActividades and maps the rows to a
            // lighter type.
            return _evaluacionAdmProvisionalELBD.SeleccionarCalificacionActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
        }

        /// <summary>
        /// Seleccionar calificación consolidada
        /// </summary>
        /// <param name="codCalificacionConsolidada"></param>
        /// <returns></returns>
        public CalificacionConsolidada_MED SeleccionarCalificacionConsolidada(decimal codCalificacionConsolidada)
        {
            // Fetches a single consolidated-grade row by code. ObtenerCalificacionConsolidada
            // instead loads all rows and picks one.
            return _evaluacionAdmProvisionalELBD.SeleccionarCalificacionConsolidada(codCalificacionConsolidada);
        }

        /// <summary>
        /// Seleccionar el plan de mejora asociado a una acción de mejora.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAccionMejora"></param>
        /// <returns></returns>
        public EvaluacionPlanMejora_MED SeleccionarEvaluacionPlanMejoraXAccion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAccionMejora)
        {
            // Pass-through keyed by the evaluation key plus the improvement-action code.
            return _evaluacionAdmProvisionalELBD.SeleccionarEvaluacionPlanMejoraXAccion(codEvaluacion, codEmpleado, secuencia, codAccionMejora);
        }

        /// <summary>
        /// Cargar la lista de actividades de un entregable.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <returns></returns>
        public List<AtributoTipoActividad> CargarActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Projects each stored activity into an AtributoTipoActividad that keeps only its code
            // and text, in the order the data layer returns them. An empty source gives an empty
            // list.
            List<AtributoTipoActividad> atributoTipoActividadLista = new List<AtributoTipoActividad>();

            // Editar and CargarHistorialRefrendacion read the same SeleccionarActividades source,
            // so all three see one activity list for a type.
            List<EvaCalAtributoTipoActividad_MED> evaCalAtributoTipoActividadMEDLista = _evaluacionAdmProvisionalELBD.SeleccionarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
            foreach (EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividadMED in evaCalAtributoTipoActividadMEDLista)
            {
                atributoTipoActividadLista.Add(new AtributoTipoActividad()
                {
                    CodActividad = evaCalAtributoTipoActividadMED.CODACTIVIDAD,
                    Actividad = evaCalAtributoTipoActividadMED.ACTIVIDAD
                });
            }

            return atributoTipoActividadLista;
        }

        /// <summary>
        /// Eliminar una actividad del entregable.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <param name="codActividad"></param>
        /// <param name="codEvaluador"></param>
        public void EliminarActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo, decimal codActividad, decimal codEvaluador)
        {
            // The ?. operator turns a missing employee-evaluation row into null. Null never equals
            // codEvaluador, so a missing row is rejected with the same message as a wrong
            // evaluator.
            if (_evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia)?.CODEVALUADOR != codEvaluador)
                throw new ApplicationException("No le corresponde calificar esta evaluación");

            // When the activity does not exist, nothing is deleted and the method returns without
            // error.
            EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividadMED = _evaluacionAdmProvisionalELBD.SeleccionarActividad(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
            if (evaCalAtributoTipoActividadMED != null)
            {
                // Children go before the parent: the evidence files are removed, then the evidence
                // row, and only then the activity itself.
                EvaluacionEvidencia_MED evaluacionEvidenciaMED = _evaluacionAdmProvisionalELBD.SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
                if (evaluacionEvidenciaMED != null)
                {
                    _evaluacionAdmProvisionalELBD.EliminarEvidenciaArchivo(evaluacionEvidenciaMED);
                    _evaluacionAdmProvisionalELBD.EliminarEvidencia(evaluacionEvidenciaMED);
                }

                _evaluacionAdmProvisionalELBD.EliminarActividad(evaCalAtributoTipoActividadMED);
            }
        }

        /// <summary>
        /// Eliminar el entregable.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoGrupo"></param>
        /// <param name="codAtributoTipo"></param>
        /// <param name="codEvaluador"></param>
        public void EliminarEntregable(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, decimal codAtributoTipo, decimal codEvaluador)
        {
            // Same evaluator gate as EliminarActividad; a missing row or a different evaluator
            // stops the call before any deletion.
            if (_evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia)?.CODEVALUADOR != codEvaluador)
                throw new ApplicationException("No le corresponde calificar esta evaluación");

            // Unlike EliminarActividad, a missing deliverable is reported as an error here.
            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);

            if (evaCalAtributoTipoMED == null)
                throw new ApplicationException("No se ha creado el entregable");

            // Deletion runs from the dependents outward: improvement plans (the only step that
            // also uses the group code), evidences, activities, attribute grades, and last the
            // deliverable row itself. These are separate calls, so each one happens on its own.
            _evaluacionAdmProvisionalELBD.EliminarPlanMejora(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo, codAtributoTipo);

            _evaluacionAdmProvisionalELBD.EliminarEvidencias(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);

            _evaluacionAdmProvisionalELBD.EliminarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);

            _evaluacionAdmProvisionalELBD.EliminarAtributos(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);

            _evaluacionAdmProvisionalELBD.EliminarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
        }

        /// <summary>
        /// Cargar los atributos para la calificación.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <returns></returns>
        public List<AtributoCalificacion> CargarAtributosCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            // Builds the attribute grading list from the type's catalogue and overlays any grades
            // already stored.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            List<AtributoCalificacion> calificacionAtributoLista = new List<AtributoCalificacion>();
            // The catalogue comes back as a DataTable read through its "Codigo" and "Descripcion"
            // columns. A non-numeric Codigo makes Convert.ToDecimal throw. A null table or one
            // without rows leaves the list empty.
            DataTable atributosTable = clasesGeneralesPrc.CargarListaAtributo(codAtributoTipo, false, false, false, false).DataSource;
            if (atributosTable != null && atributosTable.Rows.Count > 0)
            {
                for (int i = 0; i < atributosTable.Rows.Count; i++)
                    calificacionAtributoLista.Add(new AtributoCalificacion()
                    {
                        CodAtributo = Convert.ToDecimal(atributosTable.Rows[i]["Codigo"]),
                        Atributo = atributosTable.Rows[i]["Descripcion"].ToString()
                    });
            }

            // Stored grades are matched to catalogue entries by CODATRIBUTO, and the first match
            // wins. Entries without a stored grade keep their default Calificacion1 and
            // Calificacion2. Example: catalogue {10, 11} with a stored grade only for 10 fills
            // both semesters for 10 and leaves 11 unset.
            EvaluacionCalificacion evaluacionCalificacion = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionConsolidado(codEvaluacion, codEmpleado, secuencia);
            foreach (AtributoCalificacion item in calificacionAtributoLista)
            {
                if (evaluacionCalificacion != null && evaluacionCalificacion.CalificacionAtributoLista != null)
                {
                    // The same FirstOrDefault search runs up to three times per attribute; the
                    // first search only tests whether a match is present.
                    if (evaluacionCalificacion.CalificacionAtributoLista.FirstOrDefault(x => x.CODATRIBUTO == item.CodAtributo) != null)
                    {
                        item.Calificacion1 = evaluacionCalificacion.CalificacionAtributoLista.FirstOrDefault(x => x.CODATRIBUTO == item.CodAtributo).CALIFICACIONCUALITATIVA1;
                        item.Calificacion2 = evaluacionCalificacion.CalificacionAtributoLista.FirstOrDefault(x => x.CODATRIBUTO == item.CodAtributo).CALIFICACIONCUALITATIVA2;
                    }
                }
            }

            return calificacionAtributoLista;
        }

        /// <summary>
        /// Validar la evaluación.
        /// </summary>
        /// <param name="evaluarViewModel"></param>
        /// <param name="codEvaluador"></param>
        private void ValidarEvaluar(EvaluarViewModel evaluarViewModel, decimal codEvaluador, EvaluacionCalificacion evaluacionCalificacion)
        {
            // esComponenteLaboral decides whether the deliverable limit and the
            // at-least-one-activity rule apply to this save.
            bool esComponenteLaboral = (evaluarViewModel.CodComponenteGrupo == evaluarViewModel.CodComponenteLaboral);

            decimal? codEvaluadorActual;
            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                EvaluacionEmpleado3_MED evaluacionEmpleado3MED = evaluacionAdmProvisionalPrc.SeleccionarModelo(evaluarViewModel.CodEvaluacion, evaluarViewModel.CodEmpleado, evaluarViewModel.Secuencia);

                // A missing employee-evaluation row and a different stored evaluator both abort
                // before any write. A null CODEVALUADOR compared with the decimal argument counts
                // as not equal, so a row with no evaluator is also rejected.
                if (evaluacionEmpleado3MED == null)
                    throw new ApplicationException("No existe esta evaluación de empleado");

                codEvaluadorActual = evaluacionEmpleado3MED.CODEVALUADOR;
                if (codEvaluadorActual != codEvaluador)
                    throw new ApplicationException("No le corresponde calificar esta evaluación");
            }

            if (esComponenteLaboral)
            {
                // Counts the grade rows already in the same group but with a different type, so
                // re-saving an existing deliverable does not count against the limit. Example:
                // with limit 3 and types A, B and C stored, saving A counts 2 and passes, while
                // saving a new D counts 3 and throws. A null list counts as 0. A null
                // CantidadEntregables makes the lifted comparison false, so no limit applies.
                int cantidadEntregables = evaluacionCalificacion.CalificacionAtributoTipoLista?.Where((x) => x.CODATRIBUTOGRUPO == evaluarViewModel.CodComponenteGrupo && x.CODATRIBUTOTIPO != evaluarViewModel.CodComponenteTipo).Count() ?? 0;

                if (cantidadEntregables >= evaluarViewModel.ComponenteLaboral.CantidadEntregables)
                    throw new ApplicationException(string.Format("Estas excediendo la cantidad de entregables definida: {0}", evaluarViewModel.ComponenteLaboral.CantidadEntregables));
            }
            else
            {
                // For any other group the deliverable count is cleared, and
                // EvaluarCalificacionAtributoGrupo then stores that null as CANTIDADENTREGABLES.
                evaluarViewModel.ComponenteLaboral.CantidadEntregables = null;
            }

            // Checked after the limit, so an over-limit request reports the limit error rather
            // than this one.
            if (esComponenteLaboral && evaluarViewModel.ComponenteLaboral.AtributoTipoActividadLista.Count == 0)
                throw new ApplicationException("Debe definir por lo menos una actividad");
        }

        /// <summary>
        /// Evaluar una evaluación.
        /// </summary>
        /// <param name="evaluarViewModel"></param>
        /// <param name="codEvaluador"></param>
        public void Evaluar(EvaluarViewModel evaluarViewModel, decimal codEvaluador)
        {
            // Reads one snapshot of the stored grades before anything is written. All four write
            // steps use this snapshot to choose between update and insert. It is passed on without
            // a null check, so the data-access call is expected to return an object even when
            // nothing is stored yet.
            EvaluacionCalificacion evaluacionCalificacion = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionConsolidado(evaluarViewModel.CodEvaluacion, evaluarViewModel.CodEmpleado, evaluarViewModel.Secuencia);

            // Validation runs first and can also set ComponenteLaboral.CantidadEntregables to
            // null, a value the group step later persists.
            ValidarEvaluar(evaluarViewModel, codEvaluador, evaluacionCalificacion);

            // Writes go from the finest level up: attribute grades, then the type row with its
            // activities, then the group row, then the overall record with the observations.
            EvaluarCalificacionAtributo(evaluarViewModel, evaluacionCalificacion);

            EvaluarCalificacionAtributoTipo(evaluarViewModel, evaluacionCalificacion);

            EvaluarCalificacionAtributoGrupo(evaluarViewModel, evaluacionCalificacion);

            EvaluarCalificacion(evaluarViewModel, evaluacionCalificacion);
        }

        /// <summary>
        /// Returns the stored deliverable so that Editar can record its previous ENTREGABLE without
        /// reading it again. The checks run in this order: laboral group, deliverable exists,
        /// employee-evaluation row exists, caller is the stored evaluator, at least one activity.
        /// </summary>
        private EvaCalAtributoTipo_MED ValidarEditar(EditarViewModel editarViewModel, decimal codEvaluador)
        {
            // The laboral code is read from configuration at call time and not taken from a
            // view-model field, then compared with the submitted group code.
            bool esComponenteLaboral = (editarViewModel.CodComponenteGrupo == Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0")));
            if (!esComponenteLaboral)
                throw new ApplicationException("La edición solo aplica para el componente laboral");

            // Goes through the public wrapper; a null result means there is no deliverable to
            // edit.
            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = SeleccionarCalificacionAtributoTipo(editarViewModel.CodEvaluacion, editarViewModel.CodEmpleado, editarViewModel.Secuencia, editarViewModel.CodComponenteTipo);

            if (evaCalAtributoTipoMED == null)
                throw new ApplicationException("Debe existir el entregable para poder modificarlo");

            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                EvaluacionEmpleado3_MED evaluacionEmpleado3MED = evaluacionAdmProvisionalPrc.SeleccionarModelo(editarViewModel.CodEvaluacion, editarViewModel.CodEmpleado, editarViewModel.Secuencia);

                if (evaluacionEmpleado3MED == null)
                    throw new ApplicationException("No existe esta evaluación de empleado");

                decimal? codEvaluadorActual = evaluacionEmpleado3MED.CODEVALUADOR;
                if (codEvaluadorActual != codEvaluador)
                    throw new ApplicationException("No le corresponde calificar esta evaluación");
            }

            // Only the submitted list is checked here, so an edit always has to carry at least one
            // activity.
            if (editarViewModel.AtributoTipoActividadLista.Count == 0)
                throw new ApplicationException("Debe definir por lo menos una actividad");

            return evaCalAtributoTipoMED;
        }

        /// <summary>
        /// Modificar un entregable.
        /// </summary>
        /// <param name="editarViewModel"></param>
        /// <param name="codEvaluador"></param>
        public void Editar(EditarViewModel editarViewModel, decimal codEvaluador)
        {
            // The returned row still holds the values from before this edit and becomes the "old"
            // side of the change record.
            EvaCalAtributoTipo_MED evaCalAtributoTipoViejo = ValidarEditar(editarViewModel, codEvaluador);

            using (EvaluacionEmpleado2Prc evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(Motor))
            {
                // Activities are flattened into one '|'-separated string.
                // CargarHistorialRefrendacion later splits the old details on the same character,
                // so an activity text that contains '|' comes back as two entries.
                DetalleCambioAtributoTipo detalleNuevo = new DetalleCambioAtributoTipo()
                {
                    CodAtributoTipo = editarViewModel.CodComponenteTipo,
                    Entregable = editarViewModel.Entregable,
                    Actividades = string.Join("|", editarViewModel.AtributoTipoActividadLista.Select(x => x.Actividad))
                };

                // The old activities must be read before the update and insert loop below;
                // otherwise detalleViejo would already contain the new values.
                List<AtributoTipoActividad> atributoTipoActividadLista = CargarActividades(editarViewModel.CodEvaluacion, editarViewModel.CodEmpleado, editarViewModel.Secuencia, editarViewModel.CodComponenteTipo);
                DetalleCambioAtributoTipo detalleViejo = new DetalleCambioAtributoTipo()
                {
                    CodAtributoTipo = editarViewModel.CodComponenteTipo,
                    Entregable = evaCalAtributoTipoViejo.ENTREGABLE,
                    Actividades = string.Join("|", atributoTipoActividadLista.Select(x => x.Actividad))
                };

                // The change record, with its motive, date and the new and old details, is written
                // before the deliverable itself changes. The short-lived EvaluacionEmpleado2Prc is
                // used inside its own using block.
                evaluacionEmpleado2Prc.InsertarMotivoCambio(editarViewModel.CodEvaluacion, editarViewModel.CodEmpleado, editarViewModel.Secuencia, editarViewModel.CodMotivoCambio, editarViewModel.FechaCambio, detalleNuevo, detalleViejo);
            }

            // Sets only the key fields and ENTREGABLE. This path uses
            // ActualizarCalAtributoTipoXRefrendacion, a separate update from the
            // ActualizarCalAtributoTipo call made by Evaluar.
            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = new EvaCalAtributoTipo_MED()
            {
                CODEVALUACION = editarViewModel.CodEvaluacion,
                CODEMPLEADO = editarViewModel.CodEmpleado,
                SECUENCIA = editarViewModel.Secuencia,
                CODATRIBUTOTIPO = editarViewModel.CodComponenteTipo,
                ENTREGABLE = editarViewModel.Entregable
            };

            _evaluacionAdmProvisionalELBD.ActualizarCalAtributoTipoXRefrendacion(evaCalAtributoTipoMED);

            // The stored activities are read once. Each submitted activity is updated when its
            // CODACTIVIDAD is among them and inserted otherwise. Stored activities absent from the
            // submitted list are left untouched. Example: stored {1, 2} and submitted {2, 3}
            // updates 2, inserts 3 and keeps 1.
            List<EvaCalAtributoTipoActividad_MED> evaCalAtributoTipoActividadLista = _evaluacionAdmProvisionalELBD.SeleccionarActividades(editarViewModel.CodEvaluacion, editarViewModel.CodEmpleado, editarViewModel.Secuencia, editarViewModel.CodComponenteTipo);
            foreach (AtributoTipoActividad item in editarViewModel.AtributoTipoActividadLista)
            {
                EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividadMED = new EvaCalAtributoTipoActividad_MED()
                {
                    CODEVALUACION = editarViewModel.CodEvaluacion,
                    CODEMPLEADO = editarViewModel.CodEmpleado,
                    SECUENCIA = editarViewModel.Secuencia,
                    CODATRIBUTOTIPO = editarViewModel.CodComponenteTipo,
                    CODACTIVIDAD = item.CodActividad,
                    ACTIVIDAD = item.Actividad
                };

                // The null guard lets a null list from the data layer behave like an empty one, so
                // every submitted activity is then inserted.
                if (evaCalAtributoTipoActividadLista != null && evaCalAtributoTipoActividadLista.Exists(x => x.CODACTIVIDAD == item.CodActividad))
                    _evaluacionAdmProvisionalELBD.ActualizarCalAtributoTipoActividad(evaCalAtributoTipoActividadMED);
                else
                    _evaluacionAdmProvisionalELBD.InsertarCalAtributoTipoActividad(evaCalAtributoTipoActividadMED);
            }
        }

        /// <summary>
        /// Upserts one grade row per submitted attribute under the current type, carrying both
        /// semesters' qualitative grades.
        /// </summary>
        private void EvaluarCalificacionAtributo(EvaluarViewModel evaluarViewModel, EvaluacionCalificacion evaluacionCalificacion)
        {
            foreach (AtributoCalificacion item in evaluarViewModel.AtributoCalificacionLista)
            {
                EvaCalAtributo_MED evaCalAtributoMED = new EvaCalAtributo_MED()
                {
                    CODEVALUACION = evaluarViewModel.CodEvaluacion,
                    CODEMPLEADO = evaluarViewModel.CodEmpleado,
                    SECUENCIA = evaluarViewModel.Secuencia,
                    CODATRIBUTOTIPO = evaluarViewModel.CodComponenteTipo,
                    CODATRIBUTO = item.CodAtributo,
                    CALIFICACIONCUALITATIVA1 = item.Calificacion1,
                    CALIFICACIONCUALITATIVA2 = item.Calificacion2
                };

                // Whether a row exists is decided from the snapshot taken in Evaluar by matching
                // CODATRIBUTO; a null snapshot list means every row is inserted.
                if (evaluacionCalificacion.CalificacionAtributoLista != null && evaluacionCalificacion.CalificacionAtributoLista.Exists(x => x.CODATRIBUTO == item.CodAtributo))
                    _evaluacionAdmProvisionalELBD.ActualizarCalAtributo(evaCalAtributoMED);
                else
                    _evaluacionAdmProvisionalELBD.InsertarCalAtributo(evaCalAtributoMED);
            }
        }

        private void EvaluarCalificacionAtributoTipo(EvaluarViewModel evaluarViewModel, EvaluacionCalificacion evaluacionCalificacion)
        {
            // The stored activities are read before the type row is written; this list serves only
            // the activity upserts at the end of the method.
            List<EvaCalAtributoTipoActividad_MED> evaCalAtributoTipoActividadLista = _evaluacionAdmProvisionalELBD.SeleccionarActividades(evaluarViewModel.CodEvaluacion, evaluarViewModel.CodEmpleado, evaluarViewModel.Secuencia, evaluarViewModel.CodComponenteTipo);

            // Holds both semesters' consolidated grade codes and improvement-plan flags from the
            // view model. ObtenerConsolidadoGrupo later reads the flags back per semester.
            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = new EvaCalAtributoTipo_MED()
            {
                CODEVALUACION = evaluarViewModel.CodEvaluacion,
                CODEMPLEADO = evaluarViewModel.CodEmpleado,
                SECUENCIA = evaluarViewModel.Secuencia,
                CODATRIBUTOTIPO = evaluarViewModel.CodComponenteTipo,
                CODATRIBUTOGRUPO = evaluarViewModel.CodComponenteGrupo,
                ENTREGABLE = evaluarViewModel.ComponenteLaboral.Entregable,
                CODCALIFICACIONCONSOLIDADA1 = evaluarViewModel.CodCalificacionConsolidada1,
                APLICAPLANMEJORA1 = evaluarViewModel.AplicaPlanMejora1,
                CODCALIFICACIONCONSOLIDADA2 = evaluarViewModel.CodCalificacionConsolidada2,
                APLICAPLANMEJORA2 = evaluarViewModel.AplicaPlanMejora2
            };

            // Updates when the snapshot already has a row for this type and inserts otherwise.
            if (evaluacionCalificacion.CalificacionAtributoTipoLista != null && evaluacionCalificacion.CalificacionAtributoTipoLista.Exists(x => x.CODATRIBUTOTIPO == evaluarViewModel.CodComponenteTipo))
                _evaluacionAdmProvisionalELBD.ActualizarCalAtributoTipo(evaCalAtributoTipoMED);
            else
                _evaluacionAdmProvisionalELBD.InsertarCalAtributoTipo(evaCalAtributoTipoMED);

            // Uses the same activity upsert as Editar: existing codes are updated, new codes
            // inserted, and stored activities not submitted are left unchanged.
            foreach (AtributoTipoActividad item in evaluarViewModel.ComponenteLaboral.AtributoTipoActividadLista)
            {
                EvaCalAtributoTipoActividad_MED evaCalAtributoTipoActividadMED = new EvaCalAtributoTipoActividad_MED()
                {
                    CODEVALUACION = evaluarViewModel.CodEvaluacion,
                    CODEMPLEADO = evaluarViewModel.CodEmpleado,
                    SECUENCIA = evaluarViewModel.Secuencia,
                    CODATRIBUTOTIPO = evaluarViewModel.CodComponenteTipo,
                    CODACTIVIDAD = item.CodActividad,
                    ACTIVIDAD = item.Actividad
                };

                if (evaCalAtributoTipoActividadLista != null && evaCalAtributoTipoActividadLista.Exists(x => x.CODACTIVIDAD == item.CodActividad))
                    _evaluacionAdmProvisionalELBD.ActualizarCalAtributoTipoActividad(evaCalAtributoTipoActividadMED);
                else
                    _evaluacionAdmProvisionalELBD.InsertarCalAtributoTipoActividad(evaCalAtributoTipoActividadMED);
            }
        }

        private void EvaluarCalificacionAtributoGrupo(EvaluarViewModel evaluarViewModel, EvaluacionCalificacion evaluacionCalificacion)
        {
            // The group row stores the deliverable count, which is null for non-laboral groups
            // after ValidarEvaluar.
            EvaCalAtributoGrupo_MED evaCalAtributoGrupoMED = new EvaCalAtributoGrupo_MED()
            {
                CODEVALUACION = evaluarViewModel.CodEvaluacion,
                CODEMPLEADO = evaluarViewModel.CodEmpleado,
                SECUENCIA = evaluarViewModel.Secuencia,
                CODATRIBUTOGRUPO = evaluarViewModel.CodComponenteGrupo,
                CANTIDADENTREGABLES = evaluarViewModel.ComponenteLaboral.CantidadEntregables
            };

            // Existence is checked by group code in the snapshot, the same way as the attribute
            // and type steps.
            if (evaluacionCalificacion.CalificacionAtributoGrupoLista != null && evaluacionCalificacion.CalificacionAtributoGrupoLista.Exists(x => x.CODATRIBUTOGRUPO == evaluarViewModel.CodComponenteGrupo))
                _evaluacionAdmProvisionalELBD.ActualizarCalAtributoGrupo(evaCalAtributoGrupoMED);
            else
                _evaluacionAdmProvisionalELBD.InsertarCalAtributoGrupo(evaCalAtributoGrupoMED);
        }

        private void EvaluarCalificacion(EvaluarViewModel evaluarViewModel, EvaluacionCalificacion evaluacionCalificacion)
        {
            // The overall record holds only the two observation texts besides its key.
            EvaluacionCalificacion_MED evaluacionCalificacionMED = new EvaluacionCalificacion_MED()
            {
                CODEVALUACION = evaluarViewModel.CodEvaluacion,
                CODEMPLEADO = evaluarViewModel.CodEmpleado,
                SECUENCIA = evaluarViewModel.Secuencia,
                OBSERVACIONES1 = evaluarViewModel.Observaciones1,
                OBSERVACIONES2 = evaluarViewModel.Observaciones2
            };

            // Existence here depends only on whether the snapshot carries a calification entity at
            // all.
            if (evaluacionCalificacion.EvaluacionCalificacion_MED != null)
                _evaluacionAdmProvisionalELBD.ActualizarCalificacion(evaluacionCalificacionMED);
            else
                _evaluacionAdmProvisionalELBD.InsertarCalificacion(evaluacionCalificacionMED);
        }

        /// <summary>
        /// Validar si quién evalúa es un jefe de administración provisional.
        /// </summary>
        /// <param name="codEvaluador"></param>
        /// <returns></returns>
        public bool EsJefeAdmProvisional(decimal codEvaluador)
        {
            // Boolean check delegated entirely to the data-access layer, keyed only by the
            // evaluator code.
            return _evaluacionAdmProvisionalELBD.EsJefeAdmProvisional(codEvaluador);
        }

        /// <summary>
        /// Determinar si un evaluado pertenece a adm provisional.
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public bool EsEvaluadoAdmProvisional(decimal codEmpleado)
        {
            // Answers for an employee alone; EvaluadoAdmProvisional below takes an evaluation code
            // as well and returns the row instead of a bool.
            return _evaluacionAdmProvisionalELBD.EsEvaluadoAdmProvisional(codEmpleado);
        }

        /// <summary>
        /// Determinar si un evaluador pertenece a adm temporales y provisionales.
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public bool EsEvaluadorAdmTempProv(decimal codEmpleado)
        {
            // Evaluator-side counterpart of EsEvaluadoAdmTempProv; both delegate directly to the
            // data-access layer.
            return _evaluacionAdmProvisionalELBD.EsEvaluadorAdmTempProv(codEmpleado);
        }

        /// <summary>
        /// Determinar si un evaluado pertenece a adm temporales y provisionales.
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public bool EsEvaluadoAdmTempProv(decimal codEmpleado)
        {
            // Evaluated-side check delegated without any extra logic.
            return _evaluacionAdmProvisionalELBD.EsEvaluadoAdmTempProv(codEmpleado);
        }

        /// <summary>
        /// Determinar si un evaluado pertenece a adm provisional.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public EvaluacionEmpleado3_MED EvaluadoAdmProvisional(decimal codEvaluacion, decimal codEmpleado)
        {
            // Returns the matching employee-evaluation row itself, leaving callers to test it.
            return _evaluacionAdmProvisionalELBD.EvaluadoAdmProvisional(codEvaluacion, codEmpleado);
        }

        /// <summary>
        /// Obtener el propósito del empleo.
        /// </summary>
        /// <param name="codCargoEmpresa"></param>
        /// <returns></returns>
        private string ObtenerPropositoCargo(string codCargoEmpresa)
        {
            // CargarDatosEvaluar uses this query, while CargarDatosEvaluado uses the
            // temporales-y-provisionales variant below.
            return _evaluacionAdmProvisionalELBD.ObtenerPropositoEmpleo(codCargoEmpresa);
        }

        /// <summary>
        /// Obtener el propósito del empleo.
        /// </summary>
        /// <param name="codCargoEmpresa"></param>
        /// <returns></returns>
        private string ObtenerPropositoCargoTemporalesProvisionales(string codCargoEmpresa)
        {
            // Same position code as ObtenerPropositoCargo, but a different data-access query.
            return _evaluacionAdmProvisionalELBD.ObtenerPropositoEmpleoTemporalesProvisionales(codCargoEmpresa);
        }

        public string ObtenerAtributoTipoDescripcion(decimal codAtributoTipo)
        {
            // Builds the query text with string.Format, embedding the decimal code, and returns
            // the scalar result as a string.
            return Motor.LeerEscalar(string.Format("SELECT descripcion FROM AtributoTipo_TEO WHERE codatributotipo = {0}", codAtributoTipo), "").ToString();
        }

        /// <summary>
        /// Obtener la calificación consolidada a partir de la coleccion de valores de calificación.
        /// </summary>
        /// <param name="calificacionColeccion"></param>
        /// <returns></returns>
        public CalificacionConsolidadaViewModel ObtenerCalificacionConsolidada(CalificacionColeccion calificacionColeccion)
        {
            // Loads all consolidated-grade rows and picks one by fixed code from the "S"/"N"
            // values. All "S" gives code 1, two or more "N" give code 3, and anything else gives
            // code 2. Example: S, N, S has one N and gives 2; N, S, N gives 3. An empty collection
            // satisfies All and gives 1.
            List<CalificacionConsolidada_MED> calificacionConsolidadaMEDLista = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionesConsolidadas();
            CalificacionConsolidada_MED calificacionConsolidadaMED;

            decimal codAtributoTipoLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));

            // The "S" test runs first, so a collection that is all "S" never reaches the "N"
            // count.
            if (calificacionColeccion.Valores.All(x => x == "S"))
            {
                calificacionConsolidadaMED = calificacionConsolidadaMEDLista.FirstOrDefault(x => x.CODCALIFICACIONCONSOLIDADA == 1);
            }
            else if (calificacionColeccion.Valores.Where(x => x == "N").Count() >= 2)
            {
                calificacionConsolidadaMED = calificacionConsolidadaMEDLista.FirstOrDefault(x => x.CODCALIFICACIONCONSOLIDADA == 3);
            }
            else
            {
                calificacionConsolidadaMED = calificacionConsolidadaMEDLista.FirstOrDefault(x => x.CODCALIFICACIONCONSOLIDADA == 2);
            }
            CalificacionConsolidadaViewModel calificacionConsolidadaViewModel = new CalificacionConsolidadaViewModel(calificacionConsolidadaMED);
            // Only code 1 sets AplicaPlanMejora to 0; codes 2 and 3 both set 1.
            // ObtenerConsolidadoGrupo treats the value 1 as "plan required".
            if (calificacionConsolidadaMED.CODCALIFICACIONCONSOLIDADA == 1)
                calificacionConsolidadaViewModel.AplicaPlanMejora = 0;
            else
                calificacionConsolidadaViewModel.AplicaPlanMejora = 1;

            return calificacionConsolidadaViewModel;
        }

        #region Evidencias

        /// <summary>
        /// Cargar los datos necesarios en el momento de adicionar una evidencia.
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public EvidenciaViewModel CargarDatosEvidencia(decimal codEmpleado)
        {
            // Overload without an evaluation key: it fills only the employee fields and the same
            // configuration and evidence-type values as the three-key overload below.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            EvidenciaViewModel evidenciaViewModel = new EvidenciaViewModel();

            evidenciaViewModel.CodEmpleado = codEmpleado;
            evidenciaViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);
            evidenciaViewModel.CodComponenteLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));
            // The allowed extensions come from LeerConfiguracion as text and are passed to the
            // view model unchanged.
            evidenciaViewModel.ExtensionesPermitidas = Motor.LeerConfiguracion(6194, ".pdf");
            // The three evidence-type codes are fixed values here, set identically in both
            // overloads.
            evidenciaViewModel.EvidenciaTipoActividad = 1;
            evidenciaViewModel.EvidenciaTipoEntregableFinal = 2;
            evidenciaViewModel.EvidenciaTipoPlanMejora = 3;

            return evidenciaViewModel;
        }

        /// <summary>
        /// Cargar los datos necesarios en el momento de adicionar una evidencia.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <returns></returns>
        public EvidenciaViewModel CargarDatosEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Loads the header and the employee-evaluation row first, so the Responsable field can
            // depend on who is calling.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            EvidenciaViewModel evidenciaViewModel = new EvidenciaViewModel();

            Evaluacion_MED evaluacionMED;
            EvaluacionEmpleado3_MED evaluacionEmpleadoMED;
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
            }

            // The employee-evaluation row is needed only for CODEVALUADOR, and it is used below
            // without a null check.
            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                evaluacionEmpleadoMED = evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            }

            evidenciaViewModel.CodEvaluacion = evaluacionMED.CODEVALUACION;
            evidenciaViewModel.CodEmpleado = codEmpleado;
            evidenciaViewModel.Secuencia = secuencia;

            evidenciaViewModel.Evaluacion = evaluacionMED.EVALUACION;
            evidenciaViewModel.FechaIni = evaluacionMED.FECHAINI.ToShortDateString();
            evidenciaViewModel.FechaFin = evaluacionMED.FECHAFIN.ToShortDateString();
            evidenciaViewModel.FechaCierre = evaluacionMED.FECHACIERRE.ToShortDateString();

            evidenciaViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            // Responsable is "Evaluador" only when the evaluation has an evaluator and the current
            // user's code equals it. That user code is taken from Motor.Certificado.Usuario and
            // converted with Convert.ToDecimal. With no evaluator, or a different user, it is
            // "Evaluado".
            if (evaluacionEmpleadoMED.CODEVALUADOR.HasValue)
                evidenciaViewModel.Responsable = Convert.ToDecimal(Motor.Certificado.Usuario) == evaluacionEmpleadoMED.CODEVALUADOR.Value ? "Evaluador" : "Evaluado";
            else
                evidenciaViewModel.Responsable = "Evaluado";

            evidenciaViewModel.CodComponenteLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));
            evidenciaViewModel.ExtensionesPermitidas = Motor.LeerConfiguracion(6194, ".pdf");
            evidenciaViewModel.EvidenciaTipoActividad = 1;
            evidenciaViewModel.EvidenciaTipoEntregableFinal = 2;
            evidenciaViewModel.EvidenciaTipoPlanMejora = 3;
            return evidenciaViewModel;
        }

        public List<EvidenciaArchivoViewModel> ObtenerEvidenciaArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo, decimal? codActividad = null)
        {
            // The type and activity codes are nullable and forwarded as they are. ValidarEvidencia
            // passes the evidence's own values to get the files already attached at that level.
            return _evaluacionAdmProvisionalELBD.ObtenerEvidenciaArchivos(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
        }

        /// <summary>
        /// Seleccionar la información de la evidencia.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoTipo"></param>
        /// <param name="codActividad"></param>
        /// <returns></returns>
        public EvaluacionEvidencia_MED SeleccionarEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo, decimal? codActividad = null)
        {
            // codActividad defaults to null; the data-access method decides how a null type or
            // activity narrows the match.
            return _evaluacionAdmProvisionalELBD.SeleccionarEvidencia(codEvaluacion, codEmpleado, secuencia, codAtributoTipo, codActividad);
        }

        /// <summary>
        /// Seleccionar la información de la evidencia a partir del plan de mejora.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codEvaluacionPlanMejora"></param>
        /// <returns></returns>
        public EvaluacionEvidencia_MED SeleccionarEvidenciaPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codEvaluacionPlanMejora)
        {
            // Looks up evidence by the improvement-plan code instead of by type and activity.
            return _evaluacionAdmProvisionalELBD.SeleccionarEvidenciaPlanMejora(codEvaluacion, codEmpleado, secuencia, codEvaluacionPlanMejora);
        }

        private void ValidarEvidencia(EvidenciaViewModel evidenciaViewModel)
        {
            // The evidence date must fall within the evaluation period, with both ends inclusive.
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacionMED = evaluacionPrc.SeleccionarModelo(evidenciaViewModel.CodEvaluacion);
                if (!(evidenciaViewModel.Fecha >= evaluacionMED.FECHAINI && evidenciaViewModel.Fecha <= evaluacionMED.FECHAFIN))
                    throw new ApplicationException("La fecha de evidencia debe estar entre la fecha inicial y final de la evaluación");
            }

            // New file names are compared with the files already stored for the same key, type and
            // activity, using the default case-sensitive string match. Only the first clash is
            // reported. Names repeated within the new batch are not compared with each other.
            if (evidenciaViewModel.Archivos.Count > 0)
            {
                IEnumerable<string> nombreArchivos = ObtenerEvidenciaArchivos(evidenciaViewModel.CodEvaluacion, evidenciaViewModel.CodEmpleado, evidenciaViewModel.Secuencia, evidenciaViewModel.CodAtributoTipo, evidenciaViewModel.CodActividad).Select(x => x.Nombre);
                if (nombreArchivos.Count() > 0)
                {
                    EvaEvidenciaArchivo_MED evaEvidenciaArchivoMED = evidenciaViewModel.Archivos.FirstOrDefault(x => nombreArchivos.Contains(x.NOMBRE));
                    if (evaEvidenciaArchivoMED != null)
                        throw new ApplicationException("Ya tiene asociado un archivo de evidencia con nombre " + evaEvidenciaArchivoMED.NOMBRE);
                }
            }
        }

        /// <summary>
        /// Editar una evidencia.
        /// </summary>
        /// <param name="evidenciaViewModel"></param>
        public void EditarEvidencia(EvidenciaViewModel evidenciaViewModel)
        {
            // Validation runs before any write, so a bad date or a duplicate name leaves the store
            // unchanged.
            ValidarEvidencia(evidenciaViewModel);

            EvaluacionEvidencia_MED evaluacionEvidenciaMED = new EvaluacionEvidencia_MED()
            {
                CODEVALUACION = evidenciaViewModel.CodEvaluacion,
                CODEMPLEADO = evidenciaViewModel.CodEmpleado,
                SECUENCIA = evidenciaViewModel.Secuencia,
                CODTIPOEVIDENCIA = evidenciaViewModel.CodTipoEvidencia,
                CODMOTIVOEVIDENCIA = evidenciaViewModel.CodMotivoEvidencia,
                EVIDENCIA = evidenciaViewModel.Evidencia,
                RESPONSABLE = evidenciaViewModel.Responsable,
                FECHA = evidenciaViewModel.Fecha,
                CODATRIBUTOTIPO = evidenciaViewModel.CodAtributoTipo,
                CODACTIVIDAD = evidenciaViewModel.CodActividad,
                OBSERVACIONES = evidenciaViewModel.Observaciones,
                CODEVALUACIONPLANMEJORA = evidenciaViewModel.CodEvaluacionPlanMejora,
                EVIDENCIA2 = evidenciaViewModel.Evidencia2
            };

            // No CodEvidencia means a new evidence. Its code is one more than the value
            // ObtenerCodEvidencia returns for the key, and it is written back into the view model
            // for the file loop and the caller. Example: a returned 4 gives evidence 5.
            if (!evidenciaViewModel.CodEvidencia.HasValue)
            {
                evidenciaViewModel.CodEvidencia = _evaluacionAdmProvisionalELBD.ObtenerCodEvidencia(evidenciaViewModel.CodEvaluacion, evidenciaViewModel.CodEmpleado, evidenciaViewModel.Secuencia) + 1;
                evaluacionEvidenciaMED.CODEVIDENCIA = evidenciaViewModel.CodEvidencia.Value;
                _evaluacionAdmProvisionalELBD.InsertarEvidencia(evaluacionEvidenciaMED);
            }
            else
            {
                evaluacionEvidenciaMED.CODEVIDENCIA = evidenciaViewModel.CodEvidencia.Value;
                _evaluacionAdmProvisionalELBD.ActualizarEvidencia(evaluacionEvidenciaMED);
            }

            // Each file receives the evidence code and a code one more than ObtenerCodArchivo
            // returns. That value is queried again on every iteration, after the previous insert.
            // Files are added for new and existing evidence alike, and files already stored are
            // not removed here.
            foreach (EvaEvidenciaArchivo_MED item in evidenciaViewModel.Archivos)
            {
                item.CODEVIDENCIA = evidenciaViewModel.CodEvidencia.Value;
                item.CODARCHIVO = _evaluacionAdmProvisionalELBD.ObtenerCodArchivo(evidenciaViewModel.CodEvaluacion, evidenciaViewModel.CodEmpleado, evidenciaViewModel.Secuencia, evidenciaViewModel.CodEvidencia.Value) + 1;
                _evaluacionAdmProvisionalELBD.InsertarEvidenciaArchivo(item);
            }
        }

        public EvaEvidenciaArchivo_MED SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            // Reads the first returned row; with no rows, Rows[0] throws IndexOutOfRangeException.
            DataTable resultado = _evaluacionAdmProvisionalELBD.SeleccionarEvidenciaArchivo(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
            // The direct casts require archivo to be a byte array and kbytes a decimal in the row;
            // any other stored value, DBNull included, throws InvalidCastException.
            DataRow row = resultado.Rows[0];
            EvaEvidenciaArchivo_MED evaEvidenciaArchivoMED = new EvaEvidenciaArchivo_MED()
            {
                CODEVALUACION = codEvaluacion,
                CODEMPLEADO = codEmpleado,
                SECUENCIA = secuencia,
                CODEVIDENCIA = codEvidencia,
                CODARCHIVO = codArchivo,
                NOMBRE = row["nombre"].ToString(),
                ARCHIVO = (byte[])row["archivo"],
                KBYTES = (decimal)row["kbytes"],
                FORMATO = row["formato"].ToString()
            };

            return evaEvidenciaArchivoMED;
        }

        public void EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            // Deletes one file by its full five-part key, whereas EliminarActividad removes files
            // through an evidence entity.
            _evaluacionAdmProvisionalELBD.EliminarEvidenciaArchivo(codEvaluacion, codEmpleado, secuencia, codEvidencia, codArchivo);
        }
        #endregion Evidencias

        #region Plan de Mejora
        /// <summary>
        /// Cargar los datos de necesarios en el momento de calificar el plan de mejora.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <returns></returns>
        public PlanMejoraViewModel CargarDatosPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Prepares the improvement-plan screen: header data as strings, employee, laboral code
            // and the stored follow-up dates.
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            PlanMejoraViewModel planMejoraViewModel = new PlanMejoraViewModel();

            Evaluacion_MED evaluacionMED;
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
            }

            EvaluacionEmpleado3_MED evaluacionEmpleadoMED;
            using (EvaluacionAdmProvisionalPrc evaluacionAdmProvisionalPrc = new EvaluacionAdmProvisionalPrc(Motor))
            {
                evaluacionEmpleadoMED = evaluacionAdmProvisionalPrc.SeleccionarModelo(codEvaluacion, codEmpleado, secuencia);
            }

            planMejoraViewModel.CodEvaluacion = evaluacionMED.CODEVALUACION;
            planMejoraViewModel.CodEmpleado = codEmpleado;
            planMejoraViewModel.Secuencia = secuencia;

            planMejoraViewModel.Evaluacion = evaluacionMED.EVALUACION;
            planMejoraViewModel.FechaIni = evaluacionMED.FECHAINI.ToShortDateString();
            planMejoraViewModel.FechaFin = evaluacionMED.FECHAFIN.ToShortDateString();
            planMejoraViewModel.FechaCierre = evaluacionMED.FECHACIERRE.ToShortDateString();

            planMejoraViewModel.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            planMejoraViewModel.CodComponenteLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));

            // The follow-up dates are copied only when the calification row exists and the date
            // has a value; otherwise the view model keeps its own initial value.
            EvaluacionCalificacion_MED evaluacionCalificacionMED = _evaluacionAdmProvisionalELBD.SeleccionarEvaluacionCalificacion(codEvaluacion, codEmpleado, secuencia);

            if (evaluacionCalificacionMED != null && evaluacionCalificacionMED.FECHASEGUIMIENTOINI.HasValue)
                planMejoraViewModel.FechaSeguimientoIni = evaluacionCalificacionMED.FECHASEGUIMIENTOINI.Value;

            if (evaluacionCalificacionMED != null && evaluacionCalificacionMED.FECHASEGUIMIENTOFIN.HasValue)
                planMejoraViewModel.FechaSeguimientoFin = evaluacionCalificacionMED.FECHASEGUIMIENTOFIN.Value;

            return planMejoraViewModel;
        }

        public List<TextoValor> CargarListaPlanMejoraAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            // The trailing null and true arguments are fixed, so callers choose only the key and
            // the group.
            return _evaluacionAdmProvisionalELBD.CargarListaPlanMejoraAtributos(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo, null, true);
        }

        public List<TextoValor> CargarListaPlanMejoraAtributoTipos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            // Same fixed trailing arguments as the attribute list above, but the list is built for
            // attribute types.
            return _evaluacionAdmProvisionalELBD.CargarListaPlanMejoraAtributoTipos(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo, null, true);
        }

        /// <summary>
        /// Editar un plan de mejora.
        /// </summary>
        /// <param name="planMejoraViewModel"></param>
        public void EditarPlanMejora(PlanMejoraViewModel planMejoraViewModel)
        {
            // Builds the plan row from the view model; CodEvaluacionPlanMejora then decides
            // between insert and update.
            EvaluacionPlanMejora_MED evaluacionPlanMejora_MED = new EvaluacionPlanMejora_MED()
            {
                CODEVALUACION = planMejoraViewModel.CodEvaluacion,
                CODEMPLEADO = planMejoraViewModel.CodEmpleado,
                SECUENCIA = planMejoraViewModel.Secuencia,
                CODATRIBUTOGRUPO = planMejoraViewModel.CodAtributoGrupo,
                CODATRIBUTOTIPO = planMejoraViewModel.CodAtributoTipo,
                CODATRIBUTO = planMejoraViewModel.CodAtributo,
                CODACCIONMEJORA = planMejoraViewModel.CodAccionMejora,
                CODSEGUIMIENTOINI = planMejoraViewModel.CodSeguimientoIni,
                CODSEGUIMIENTOFIN = planMejoraViewModel.CodSeguimientoFin
            };

            // A missing code means a new plan. Its code is one more than the value
            // ObtenerCodEvaluacionPlanMejora returns, and it is stored back into the view model so
            // the caller can see it.
            if (!planMejoraViewModel.CodEvaluacionPlanMejora.HasValue)
            {
                planMejoraViewModel.CodEvaluacionPlanMejora = _evaluacionAdmProvisionalELBD.ObtenerCodEvaluacionPlanMejora(planMejoraViewModel.CodEvaluacion, planMejoraViewModel.CodEmpleado, planMejoraViewModel.Secuencia) + 1;
                evaluacionPlanMejora_MED.CODEVALUACIONPLANMEJORA = planMejoraViewModel.CodEvaluacionPlanMejora.Value;
                _evaluacionAdmProvisionalELBD.InsertarEvaluacionPlanMejora(evaluacionPlanMejora_MED);
            }
            else
            {
                evaluacionPlanMejora_MED.CODEVALUACIONPLANMEJORA = planMejoraViewModel.CodEvaluacionPlanMejora.Value;
                _evaluacionAdmProvisionalELBD.ActualizarEvaluacionPlanMejora(evaluacionPlanMejora_MED);
            }

            // After the plan itself, the group observations and the calification's follow-up dates
            // are each updated by reading the current row, changing it and saving it. Both rows
            // are used without a null check, so they must already exist.
            EvaCalAtributoGrupo_MED evaCalAtributoGrupoMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoGrupo(planMejoraViewModel.CodEvaluacion, planMejoraViewModel.CodEmpleado, planMejoraViewModel.Secuencia, planMejoraViewModel.CodAtributoGrupo);
            evaCalAtributoGrupoMED.OBSERVACIONESPLANMEJORA = planMejoraViewModel.ObservacionesPlanMejora;
            _evaluacionAdmProvisionalELBD.ActualizarCalAtributoGrupoObservaciones(evaCalAtributoGrupoMED);

            EvaluacionCalificacion_MED evaluacionCalificacionMED = _evaluacionAdmProvisionalELBD.SeleccionarEvaluacionCalificacion(planMejoraViewModel.CodEvaluacion, planMejoraViewModel.CodEmpleado, planMejoraViewModel.Secuencia);
            evaluacionCalificacionMED.FECHASEGUIMIENTOINI = planMejoraViewModel.FechaSeguimientoIni;
            evaluacionCalificacionMED.FECHASEGUIMIENTOFIN = planMejoraViewModel.FechaSeguimientoFin;
            _evaluacionAdmProvisionalELBD.ActualizarCalificacionFechaSeguimiento(evaluacionCalificacionMED);
        }

        /// <summary>
        /// Obtener el porentaje del evaluado que se ha completado al momento de calificar.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoGrupo"></param>
        /// <param name="porcentajeSemestre1"></param>
        /// <param name="porcentajeSemestre2"></param>
        public void ObtenerPorcentajeEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, out int porcentajeSemestre1, out int porcentajeSemestre2)
        {
            // Both outputs start at 0 and stay 0 on every early return: no group record, no
            // deliverable count, no attribute types, or no grade list.
            porcentajeSemestre1 = 0;
            porcentajeSemestre2 = 0;
            decimal codGrupoLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));

            IEnumerable<decimal> codAtributoTipoLista;
            int total;
            int calificados;
            // The denominator is the declared deliverable count for the laboral group and the
            // number of catalogue attribute types for any other group.
            if (codAtributoGrupo == codGrupoLaboral)
            {
                EvaCalAtributoGrupo_MED evaCalAtributoGrupoMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);
                if (evaCalAtributoGrupoMED == null || !evaCalAtributoGrupoMED.CANTIDADENTREGABLES.HasValue)
                    return;

                total = Convert.ToInt32(evaCalAtributoGrupoMED.CANTIDADENTREGABLES);
            }
            else
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                DataTable atributosTipoTable = clasesGeneralesPrc.CargarListaAtributoTipo(codAtributoGrupo, false, false, false).DataSource;
                if (atributosTipoTable.Rows.Count == 0)
                    return;

                total = atributosTipoTable.Rows.Count;
            }

            //Se evalua el avance de los tipos de atributos para calcular el Sem 1 y Sem 2
            List<EvaCalAtributo_MED> evaCalAtributoMEDLista = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributos(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);

            // Attribute grade rows of the group; the distinct type codes among them are the types
            // that have any grade row at all.
            if (evaCalAtributoMEDLista == null)
                return;

            // Tipos de atributo calificados
            codAtributoTipoLista = evaCalAtributoMEDLista.Select(x => x.CODATRIBUTOTIPO).Distinct();

            //Calificaciones primer semestre
            IEnumerable<decimal> listaCodAtributoTipoCalif1 = evaCalAtributoMEDLista.Where(x => string.IsNullOrWhiteSpace(x.CALIFICACIONCUALITATIVA1)).Select(x => x.CODATRIBUTOTIPO).Distinct();
            // A type counts as graded for a semester only when none of its attribute rows has a
            // blank grade. The result is the distinct types with rows minus the distinct types
            // with any blank row. Example: with total 4, type A fully filled and type B with one
            // blank gives 2 − 1 = 1, then 1 * 100 / 4 = 25. Integer division truncates, so 1 of 3
            // gives 33.
            if (listaCodAtributoTipoCalif1 != null)
                calificados = codAtributoTipoLista.Count() - listaCodAtributoTipoCalif1.Count();
            else
                calificados = codAtributoTipoLista.Count();

            porcentajeSemestre1 = calificados * 100 / total;

            //Calificaciones segundo semestre
            IEnumerable<decimal> listaCodAtributoTipoCalif2 = evaCalAtributoMEDLista.Where(x => string.IsNullOrWhiteSpace(x.CALIFICACIONCUALITATIVA2)).Select(x => x.CODATRIBUTOTIPO).Distinct();
            // Same calculation for the second-semester grade, using the same set of types with
            // rows and the same total.
            if (listaCodAtributoTipoCalif2 != null)
                calificados = codAtributoTipoLista.Count() - listaCodAtributoTipoCalif2.Count();
            else
                calificados = codAtributoTipoLista.Count();

            porcentajeSemestre2 = calificados * 100 / total;
        }
        /// <summary>
        /// Obtener el consolidado del grupo por semestre.
        /// </summary>
        /// <param name="codEvaluacion"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="secuencia"></param>
        /// <param name="codAtributoGrupo"></param>
        /// <param name="semestre"></param>
        /// <returns></returns>
        public string ObtenerConsolidadoGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, int semestre)
        {
            // The total is worked out as in ObtenerPorcentajeEvaluado, and the same early cases
            // give an empty string instead of zeros.
            int total = 0;
            decimal codGrupoLaboral = Convert.ToDecimal(Motor.LeerConfiguracion(6191, "0"));

            if (codAtributoGrupo == codGrupoLaboral)
            {
                EvaCalAtributoGrupo_MED evaCalAtributoGrupoMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);
                if (evaCalAtributoGrupoMED == null || !evaCalAtributoGrupoMED.CANTIDADENTREGABLES.HasValue)
                    return string.Empty;

                total = Convert.ToInt32(evaCalAtributoGrupoMED.CANTIDADENTREGABLES);
            }
            else
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                DataTable atributosTipoTable = clasesGeneralesPrc.CargarListaAtributoTipo(codAtributoGrupo, false, false, false).DataSource;
                if (atributosTipoTable.Rows.Count == 0)
                    return string.Empty;

                total = atributosTipoTable.Rows.Count;
            }

            List<EvaCalAtributoTipo_MED> evaCalAtributoTipoMEDLista = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributosTipo(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo);

            // An empty string means the result cannot be decided yet: there are fewer type rows
            // than expected, or (below) some row still lacks the plan flag for the requested
            // semester.
            if (evaCalAtributoTipoMEDLista == null || evaCalAtributoTipoMEDLista.Count() < total)
                return string.Empty;

            IEnumerable<EvaCalAtributoTipo_MED> evaCalAtributoTipoMEDListaPlanMejora;
            // A semestre of 1 reads the first-semester flags; any other value reads the
            // second-semester flags.
            if (semestre == 1)
            {
                IEnumerable<EvaCalAtributoTipo_MED> listaCodCalConsolidados = evaCalAtributoTipoMEDLista.Where(x => !x.APLICAPLANMEJORA1.HasValue);
                if (listaCodCalConsolidados != null && listaCodCalConsolidados.Count() > 0)
                    return string.Empty;

                evaCalAtributoTipoMEDListaPlanMejora = evaCalAtributoTipoMEDLista.Where(x => x.APLICAPLANMEJORA1.HasValue && x.APLICAPLANMEJORA1.Value == 1);
            }
            else
            {
                IEnumerable<EvaCalAtributoTipo_MED> listaCodCalConsolidados = evaCalAtributoTipoMEDLista.Where(x => !x.APLICAPLANMEJORA2.HasValue);
                if (listaCodCalConsolidados != null && listaCodCalConsolidados.Count() > 0)
                    return string.Empty;

                evaCalAtributoTipoMEDListaPlanMejora = evaCalAtributoTipoMEDLista.Where(x => x.APLICAPLANMEJORA2.HasValue && x.APLICAPLANMEJORA2.Value == 1);
            }

            // One type flagged 1 is enough for the plan message. When every flag is present and
            // none equals 1, the result is full compliance. Example: two rows flagged 0 and 1 in
            // semester 1 give the plan message.
            if (evaCalAtributoTipoMEDListaPlanMejora != null && evaCalAtributoTipoMEDListaPlanMejora.Count() > 0)
                return "Se requiere plan de mejoramiento";
            else
                return "Pleno cumplimiento";
        }

        /// <summary>
        /// Builds a before-and-after view of a deliverable. The current entregable and activities
        /// come from the grade tables, and the initial ones from the first recorded change whose
        /// Detalle JSON names the same type.
        /// </summary>
        public HistorialRefrendacion CargarHistorialRefrendacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo)
        {
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);

            HistorialRefrendacion historialRefrendacion = new HistorialRefrendacion();
            historialRefrendacion.Actividades = new List<string>();
            historialRefrendacion.ActividadesIniciales = new List<string>();

            historialRefrendacion.CodEvaluacion = codEvaluacion;
            historialRefrendacion.CodEmpleado = codEmpleado;
            historialRefrendacion.Secuencia = secuencia;
            historialRefrendacion.Empleado = clasesGeneralesPrc.ValidarEmpleado(codEmpleado.ToString(), false);

            Evaluacion_MED evaluacionMED;

            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                evaluacionMED = evaluacionPrc.SeleccionarModelo(codEvaluacion);
                historialRefrendacion.Evaluacion = evaluacionMED.EVALUACION;
            }

            // Without a type code, only the header fields are filled and the result is returned
            // with both activity lists empty.
            if (!codAtributoTipo.HasValue)
                return historialRefrendacion;

            historialRefrendacion.CodAtributoTipo = codAtributoTipo.Value;

            EvaCalAtributoTipo_MED evaCalAtributoTipoMED = _evaluacionAdmProvisionalELBD.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo.Value);
            if (evaCalAtributoTipoMED == null)
                throw new ApplicationException("No se ha creado el entregable");

            historialRefrendacion.Entregable = evaCalAtributoTipoMED.ENTREGABLE;

            // The current activities are added in the order the data layer returns them.
            List<EvaCalAtributoTipoActividad_MED> evaCalAtributoTipoActividadMEDLista = _evaluacionAdmProvisionalELBD.SeleccionarActividades(codEvaluacion, codEmpleado, secuencia, codAtributoTipo.Value);
            foreach (EvaCalAtributoTipoActividad_MED item in evaCalAtributoTipoActividadMEDLista)
            {
                historialRefrendacion.Actividades.Add(item.ACTIVIDAD);
            }

            List<Dictionary<string, object>> lista = new List<Dictionary<string, object>>();
            // Change records come from EvaluacionEmpleado2BD.MotivoCambioDetalle as dictionaries
            // read through their "Detalle" and "DetalleAnterior" keys. Editar passes the same
            // DetalleCambioAtributoTipo pair to InsertarMotivoCambio.
            using (EvaluacionEmpleado2BD evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(Motor))
            {
                lista = evaluacionEmpleado2BD.MotivoCambioDetalle(codEvaluacion, codEmpleado, secuencia);
            }

            if (lista.Count > 0)
            {
                // The first matching entry in list order wins. When a type has several edits, the
                // order MotivoCambioDetalle returns decides which "before" state is shown as the
                // initial one.
                Dictionary<string, object> motivoCambio = lista.FirstOrDefault(x => Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambioAtributoTipo>(x["Detalle"].ToString())?.CodAtributoTipo == codAtributoTipo);
                if (motivoCambio != null)
                {
                    DetalleCambioAtributoTipo detalleCambioAtributoTipoViejo = Newtonsoft.Json.JsonConvert.DeserializeObject<DetalleCambioAtributoTipo>(motivoCambio["DetalleAnterior"].ToString());
                    historialRefrendacion.EntregableInicial = detalleCambioAtributoTipoViejo.Entregable;
                    // Splitting on '|' reverses the Join in Editar; an empty Actividades string
                    // gives one empty entry.
                    string[] actividadesLista = detalleCambioAtributoTipoViejo.Actividades.Split('|');
                    foreach (string item in actividadesLista)
                        historialRefrendacion.ActividadesIniciales.Add(item);
                }
            }

            // Having no recorded change counts as an error, so a history is returned only for
            // deliverables that were edited at least once.
            if (string.IsNullOrWhiteSpace(historialRefrendacion.EntregableInicial))
                throw new ApplicationException("No se ha realizado ninguna refrendación para el entregable");

            return historialRefrendacion;
        }

        #endregion Plan de Mejora

        #endregion Metodos Públicos
    }
}
