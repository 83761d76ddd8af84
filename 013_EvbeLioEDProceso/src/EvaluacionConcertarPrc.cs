/*
 * Manages the manager (gerente) agreement workflow for a performance evaluation. Each agreed
 * commitment is stored as an attribute record, and each commitment can have its own list of
 * activities. Reads and writes go through a data-access helper, and status changes go through a
 * separate employee-evaluation helper. The usual flow is: load the screen, edit commitments (or
 * mark them as not applicable) in the required order, ask for formalization once the percentage
 * and the total weight both reach 100, and then have the assigned evaluator formalize or reject
 * it. Formalizing triggers notifications and queues a PDF report request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.EO.Proceso;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionConcertarPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Data-access helper used for every read and write of commitment records and activities,
        /// and the only object whose transactions this class begins, commits and rolls back.
        /// </summary>
        private EvbeLio.ED.BD.EvaluacionConcertarBD _evaluacionConcertarBD;
        /// <summary>
        /// Shared employee-evaluation helper that supplies the status reads and updates, the
        /// evaluator and role lookups, and the attribute codes used to filter and validate
        /// commitments.
        /// </summary>
        private EvaluacionEmpleado3Prc _evaluacionEmpleado3Prc;
        private EvaluacionPrc _evaluacionPrc;
        private ClasesGeneralesPrc _clasesGeneralesPrc;
        private Boolean _esHumanoEL;
        #region Constructores
        /// <summary>
        /// Only the data-access helper and the employee-evaluation helper receive esHumanoEL; the
        /// evaluation helper and the general-classes helper are built from the engine alone.
        /// </summary>
        public EvaluacionConcertarPrc(EVROLIN.HG.BD.Motor MotorBD, Boolean esHumanoEL = false)
            : base(MotorBD) 
        {
            _evaluacionConcertarBD = new EvbeLio.ED.BD.EvaluacionConcertarBD(Motor, esHumanoEL);
            _evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor, esHumanoEL);
            _evaluacionPrc = new EvaluacionPrc(Motor);
            _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            _esHumanoEL = esHumanoEL;
        }
        #endregion Constructores

        #region Recursos
        /// <summary>
        /// When disposing is true, the three helpers are disposed before their references are
        /// cleared. The references are nulled on both paths, so no method of this instance can be
        /// used after Dispose.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _evaluacionConcertarBD.Dispose();
                _evaluacionEmpleado3Prc.Dispose();
                _evaluacionPrc.Dispose();
            }
            _evaluacionConcertarBD = null;
            _evaluacionEmpleado3Prc = null;
            _evaluacionPrc = null;

            base.Dispose(disposing);
        }
        #endregion Recursos

        #region CargarInicial
        /// <summary>
        /// Fills the filter's result list in place instead of returning it, so callers read the
        /// result from the same object they passed in.
        /// </summary>
        public void CargarGerentesFiltro(GerenteFiltro gerenteFiltro)
        {
            gerenteFiltro.GerenteFiltroResultadoLista = _evaluacionConcertarBD.CargarGerentesFiltro(gerenteFiltro);
        }      

        /// <summary>
        /// Builds the first view of a manager's agreement screen: the evaluation status, the weight
        /// and percentage totals, whether the evaluation counts as agreed, whether a Director grade
        /// with an inactive role exists, the evaluator's observations, and the peer if one has been
        /// assigned. Throws if the evaluation record cannot be loaded.
        /// </summary>
        public GerenteConcertacionViewModel CargarConcertacionGerentesInicial(decimal codEvaluacion, decimal codEmpleado, decimal secuencia) 
        {
            // A local helper built with the engine only, not the shared field, is used for these
            // lookups and is disposed when the block ends.
            using (EvaluacionEmpleado3Prc prcEe3 = new EvaluacionEmpleado3Prc(Motor))
            {
                EvaluacionEmpleado3_MED evaluacionEmpleado3_MED = prcEe3.Seleccionar(codEvaluacion, codEmpleado, secuencia);

                GerenteConcertacionViewModel gerenteConcertacionViewModel = new GerenteConcertacionViewModel();
                // Only the key fields are filled in here; the commitment details are loaded later,
                // per attribute, by CargarConcertacionGerentes.
                gerenteConcertacionViewModel.EvaCalAtributo_MED = new EvaCalAtributo_MED() { CODEVALUACION = codEvaluacion, CODEMPLEADO = codEmpleado, SECUENCIA = secuencia };
                gerenteConcertacionViewModel.CodEvaluacionEstado = evaluacionEmpleado3_MED.CODEVALUACIONESTADO;
                gerenteConcertacionViewModel.CodAtributoPorcentajeAdicional = prcEe3.CodAtributoPorcentajeAdicional;
                gerenteConcertacionViewModel.PorcentajeConcertado = ObtenerPorcentajeConcertadoGerentes(codEvaluacion, codEmpleado, secuencia);
                gerenteConcertacionViewModel.AvancePonderado = ObtenerAvancePonderadoGerentes(codEvaluacion, codEmpleado, secuencia);
                // Booleans are sent to the view as 1 or 0, because Convert.ToInt32(true) is 1.
                gerenteConcertacionViewModel.EsConcertado = Convert.ToInt32(EsConcertado(evaluacionEmpleado3_MED.CODEVALUACIONESTADO));
                // Asks about a Director-role grade with rolActivo false, which is passed down as
                // 0.
                gerenteConcertacionViewModel.ExisteCalificacionAnterior = Convert.ToInt32(ExisteCalificacion(codEvaluacion, codEmpleado, secuencia, EvaluacionRol.Director, false));

                EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = prcEe3.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
                if (evaluacionEmpleadoRol != null)
                    gerenteConcertacionViewModel.ObservacionesEvaluador = evaluacionEmpleadoRol.OBSERVACIONES;

                evaluacionEmpleadoRol = prcEe3.SeleccionarPar(codEvaluacion, codEmpleado, secuencia);
                if (evaluacionEmpleadoRol != null)
                {
                    gerenteConcertacionViewModel.CodEmpleadoPar = evaluacionEmpleadoRol.CODEMPLEADOROL;
                    // Resolves the peer's employee data from its code with the second argument
                    // false, while the formalization check calls it with true.
                    gerenteConcertacionViewModel.EmpleadoPar = _clasesGeneralesPrc.ValidarEmpleado(gerenteConcertacionViewModel.CodEmpleadoPar.ToString(), false);
                }

                return gerenteConcertacionViewModel;
            }
        }

        /// <summary>
        /// Returns true for any status code other than 1, 2 or 6. For example, 3 gives true and 2
        /// gives false.
        /// </summary>
        private Boolean EsConcertado(decimal codEvaluacionEstado) 
        {
            return codEvaluacionEstado != (decimal)1 && codEvaluacionEstado != (decimal)2 && codEvaluacionEstado != (decimal)6;
        }
        #endregion CargarInicial

        #region Concertar
        /// <summary>
        /// Loads one commitment for editing. Throws if no evaluator is assigned. PesoActual starts
        /// at 0 and takes the stored weight only when the record exists and has a weight;
        /// validation later uses it to avoid counting that weight twice. The follow-up filter list
        /// is loaded whether or not the record exists.
        /// </summary>
        public GerenteConcertacionViewModel CargarConcertacionGerentes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo) 
        {
            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleadoRol == null)
                throw new ApplicationException("Se debe asignar un evaluador antes de poder realizar una concertación");

            GerenteConcertacionViewModel gerenteConcertacionViewModel = new GerenteConcertacionViewModel();
            EvaCalAtributo_MED evaCalAtributo = SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo);
            gerenteConcertacionViewModel.ExisteAtributo = Convert.ToInt32(evaCalAtributo != null);
            gerenteConcertacionViewModel.PesoActual = 0;
            if (Convert.ToBoolean(gerenteConcertacionViewModel.ExisteAtributo))
            {
                gerenteConcertacionViewModel.EvaCalAtributo_MED = evaCalAtributo;
                // APLICA is converted to int and then to bool, so any non-zero value counts as
                // applicable and NoAplica is its inverse.
                gerenteConcertacionViewModel.NoAplica = !Convert.ToBoolean(Convert.ToInt32(gerenteConcertacionViewModel.EvaCalAtributo_MED.APLICA));
                if (gerenteConcertacionViewModel.EvaCalAtributo_MED.PESO.HasValue)
                    gerenteConcertacionViewModel.PesoActual = gerenteConcertacionViewModel.EvaCalAtributo_MED.PESO.Value;

                List<EvaCalAtributoActividad_MED> lstEvaCalAtributoActividad = SeleccionarEvaCalAtributoActividad(codEvaluacion, codEmpleado, secuencia, codAtributo);
                gerenteConcertacionViewModel.EvaCalAtributoActividadLista = lstEvaCalAtributoActividad;
            }

            using (EvaluacionSeguimientoPrc prcEs = new EvaluacionSeguimientoPrc(Motor))
            {
                gerenteConcertacionViewModel.FiltroSeguimientoLista = prcEs.CargarFiltroSeguimiento(codEvaluacion, codEmpleado, secuencia, codAtributo);
            }

            return gerenteConcertacionViewModel;
        }

        /// <summary>
        /// With validarQueAplica set, keeps only the records whose APLICA is non-zero; otherwise
        /// returns the data-access list as it comes.
        /// </summary>
        public List<EvaCalAtributo_MED> SeleccionarEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, Boolean validarQueAplica = false) 
        {
            if (validarQueAplica)
                return _evaluacionConcertarBD.SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia).Where(x => Convert.ToBoolean(Convert.ToInt32(x.APLICA))).ToList();
            return _evaluacionConcertarBD.SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia);
        }

        /// <summary>
        /// Returns null both when the record is missing and when filtering is asked for and the
        /// record is marked not applicable, so callers cannot tell the two cases apart.
        /// </summary>
        public EvaCalAtributo_MED SeleccionarEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo, Boolean validarQueAplica = false) 
        {
            EvaCalAtributo_MED evaCalAtributo = _evaluacionConcertarBD.SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo);
            if (evaCalAtributo == null || (validarQueAplica && !Convert.ToBoolean(Convert.ToInt32(evaCalAtributo.APLICA))))
                return null;
            return evaCalAtributo;
        }

        public Boolean ExisteEvaCalAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo) 
        {
            return _evaluacionConcertarBD.ExisteEvaCalAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo);
        }

        /// <summary>
        /// Looks up a single activity by its own code, with no evaluation or employee keys;
        /// EliminarActividadGerente checks the owning keys afterwards.
        /// </summary>
        public EvaCalAtributoActividad_MED SeleccionarEvaCalAtributoActividad(decimal codEvaCalAtributoActividad)
        {
            return _evaluacionConcertarBD.SeleccionarEvaCalAtributoActividad(codEvaCalAtributoActividad);
        }

        public List<EvaCalAtributoActividad_MED> SeleccionarEvaCalAtributoActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            return _evaluacionConcertarBD.SeleccionarEvaCalAtributoActividad(codEvaluacion, codEmpleado, secuencia, codAtributo);
        }

        public void InsertarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            _evaluacionConcertarBD.InsertarEvaCalAtributo(evaCalAtributo);
        }

        public void ActualizarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo)
        {
            _evaluacionConcertarBD.ActualizarEvaCalAtributo(evaCalAtributo);
        }

        public void EliminarEvaCalAtributo(EvaCalAtributo_MED evaCalAtributo) 
        {
            _evaluacionConcertarBD.EliminarEvaCalAtributo(evaCalAtributo);
        }
        #endregion Concertar

        #region EditarConcertacionGerente
        /// <summary>
        /// Checks all preconditions before any write and returns the Director-role record. The
        /// evaluation must be in the Asignado, Iniciado or NoFormalizado state, a Director must be
        /// assigned, and the attribute code must be non-zero. Then one of two rule sets applies:
        /// the additional-percentage attribute needs only COMPROMISOS and a weight of exactly 5,
        /// while every other commitment needs text fields, dates, activities, a weight and
        /// scheduled percentages.
        /// </summary>
        private EvaluacionEmpleadoRol_MED ValidarEditarConcertacionGerente(GerenteConcertacionViewModel gerenteConcertacionViewModel, List<EvaCalAtributoActividad_MED> actividadesRegistradas)
        {
            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;
            if (evaCalAtributo == null)
                throw new ApplicationException("Error en los datos");

            EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
            if (evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Asignado &&
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Iniciado &&
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.NoFormalizado)
                throw new ApplicationException("Solo se puede editar una concertación que se encuentra en estado asignado, iniciado o no formalizado");
            
            // The role query is called with true, and the first Director-role entry counts as the
            // assigned evaluator.
            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, true).FirstOrDefault(x => x.CODEVALUACIONROL == (decimal)EvaluacionRol.Director);
            if (evaluacionEmpleadoRol == null)
                throw new ApplicationException("No se ha asignado un evaluador al gerente. No es posible continuar con el proceso de concertación");

            if (evaCalAtributo.CODATRIBUTO == 0)
                throw new ApplicationException("El campo COMPROMISO no es válido");

            if (evaCalAtributo.CODATRIBUTO != gerenteConcertacionViewModel.CodAtributoPorcentajeAdicional)
            {
                if (String.IsNullOrWhiteSpace(evaCalAtributo.OBJETIVOS))
                    throw new ApplicationException("El campo OBJETIVOS no es válido");
                if (String.IsNullOrWhiteSpace(evaCalAtributo.COMPROMISOS))
                    throw new ApplicationException("El campo COMPROMISOS no es válido");
                if (String.IsNullOrWhiteSpace(evaCalAtributo.INDICADOR))
                    throw new ApplicationException("El campo INDICADOR no es válido");

                Evaluacion_MED evaluacion = _evaluacionPrc.SeleccionarModelo(evaCalAtributo.CODEVALUACION);
                if (!evaCalAtributo.FECHAINI.HasValue)
                    throw new ApplicationException("El campo FECHA INICIAL no es válido");
                // Both dates must fall inside the evaluation's own period, with both ends
                // included. The start is not compared with the end, so each date is checked on its
                // own against the evaluation range.
                if (!(evaluacion.FECHAINI <= evaCalAtributo.FECHAINI.Value) || !(evaluacion.FECHAFIN >= evaCalAtributo.FECHAINI.Value))
                    throw new ApplicationException("El campo FECHA INICIAL debe estar en el rango de fechas de la evaluación");
                if (!evaCalAtributo.FECHAFIN.HasValue)
                    throw new ApplicationException("El campo FECHA FINAL no es válido");
                if (!(evaluacion.FECHAINI <= evaCalAtributo.FECHAFIN.Value) || !(evaluacion.FECHAFIN >= evaCalAtributo.FECHAFIN.Value))
                    throw new ApplicationException("El campo FECHA FINAL debe estar en el rango de fechas de la evaluación");

                // Checks the activities the caller sent in, not the ones already stored.
                if (actividadesRegistradas.EstaVacia())
                    throw new ApplicationException("Debe registrar por lo menos una actividad");
                if (actividadesRegistradas.Any(x => x.ACTIVIDAD.Length > 500))
                    throw new ApplicationException("El texto de las actividades no debe superar los 500 caracteres");
                
                // Weight must be from 10 to 40 inclusive, and each semester's scheduled percentage
                // must be from 1 to 100 inclusive.
                if (evaCalAtributo.PESO.Value < 10 || evaCalAtributo.PESO.Value > 40)
                    throw new ApplicationException("El campo PESO no es válido");
                if (evaCalAtributo.CALIFICACIONPROGRAMADA1.Value < 1 || evaCalAtributo.CALIFICACIONPROGRAMADA1.Value > 100)
                    throw new ApplicationException("El campo % PROGRAMADO 1er SEMESTRE no es válido");
                if (evaCalAtributo.CALIFICACIONPROGRAMADA2.Value < 1 || evaCalAtributo.CALIFICACIONPROGRAMADA2.Value > 100)
                    throw new ApplicationException("El campo % PROGRAMADO 2do SEMESTRE no es válido");

                // Checks the total weight of the other commitments. Example: stored total 90, this
                // commitment currently stored at 20 (PesoActual), new weight 30 gives 90 - 20 + 30
                // = 100, which passes; a new weight of 35 gives 105 and is rejected. PesoActual
                // must come from the loaded record, or the old weight is counted twice.
                Int32 avancePonderado = ObtenerAvancePonderadoGerentes(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
                if ((avancePonderado - gerenteConcertacionViewModel.PesoActual) + evaCalAtributo.PESO.Value > 100)
                    throw new ApplicationException("El peso total de los compromisos no puede ser mayor a 100");
                // The two semester percentages must add up to exactly 100, for example 60 and 40.
                if (evaCalAtributo.CALIFICACIONPROGRAMADA1.Value + evaCalAtributo.CALIFICACIONPROGRAMADA2.Value != 100)
                    throw new ApplicationException("La suma de las calificaciones programadas no puede ser diferente a 100");
            }
            else 
            {
                if (String.IsNullOrWhiteSpace(evaCalAtributo.COMPROMISOS))
                    throw new ApplicationException("El campo COMPROMISOS no es válido");

                if (evaCalAtributo.PESO.Value != 5)
                    throw new ApplicationException("El campo PESO no puede ser diferente a cinco (5)");
            }

            return evaluacionEmpleadoRol;
        }

        /// <summary>
        /// Saves one commitment and its activities inside one data-access transaction, after
        /// validation has passed. The commitment is inserted or updated. Each submitted activity is
        /// updated if its code is already stored for this commitment; otherwise it gets a new code
        /// and is inserted. An evaluation in the Asignado state moves to Iniciado. Any exception
        /// rolls the transaction back and is rethrown.
        /// </summary>
        public void EditarConcertacionGerente(GerenteConcertacionViewModel gerenteConcertacionViewModel, List<EvaCalAtributoActividad_MED> actividadesRegistradas) 
        {
            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = ValidarEditarConcertacionGerente(gerenteConcertacionViewModel, actividadesRegistradas);
            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;

            try
            {
                _evaluacionConcertarBD.BeginTransaction();

                Boolean existeEvaluacionGerenteAtributo = ExisteEvaCalAtributo(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);
                // A new commitment, other than the additional-percentage one, may be inserted only
                // when the data-access helper reports that the previous one exists, which keeps
                // commitments agreed in sequence. Throwing here inside the try also rolls back the
                // transaction.
                if (!existeEvaluacionGerenteAtributo)
                {
                    if (evaCalAtributo.CODATRIBUTO != gerenteConcertacionViewModel.CodAtributoPorcentajeAdicional)
                    {
                        Boolean existeEvaluacionGerenteAtributoAnterior = _evaluacionConcertarBD.ExisteEvaCalAtributoAnterior(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);
                        if (!existeEvaluacionGerenteAtributoAnterior)
                            throw new ApplicationException("Debe concertar los compromisos en orden.");
                    }

                    // The attribute type and the APLICA flag are always set on the server side,
                    // the type from the attribute code, so whatever the client sent for them is
                    // overwritten.
                    evaCalAtributo.CODATRIBUTOTIPO = _evaluacionConcertarBD.ObtenerCodAtributoTipo(evaCalAtributo.CODATRIBUTO);
                    evaCalAtributo.APLICA = Convert.ToInt32(!gerenteConcertacionViewModel.NoAplica);

                    _evaluacionConcertarBD.InsertarEvaCalAtributo(evaCalAtributo);
                }
                else 
                {
                    evaCalAtributo.CODATRIBUTOTIPO = _evaluacionConcertarBD.ObtenerCodAtributoTipo(evaCalAtributo.CODATRIBUTO);
                    evaCalAtributo.APLICA = Convert.ToInt32(!gerenteConcertacionViewModel.NoAplica);

                    _evaluacionConcertarBD.ActualizarEvaCalAtributo(evaCalAtributo);
                }

                // The stored activities are read once, before the loop, so activities inserted
                // during the loop are not in this list.
                List<EvaCalAtributoActividad_MED> evaCalAtributoActividadLista = SeleccionarEvaCalAtributoActividad(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);

                foreach (EvaCalAtributoActividad_MED item in actividadesRegistradas)
                {
                    EvaCalAtributoActividad_MED evaCalAtributoActividad = new EvaCalAtributoActividad_MED()
                    {
                        CODEVACALATRIBUTOACTIVIDAD = item.CODEVACALATRIBUTOACTIVIDAD,
                        CODEVALUACION = evaCalAtributo.CODEVALUACION,
                        CODEMPLEADO = evaCalAtributo.CODEMPLEADO,
                        SECUENCIA = evaCalAtributo.SECUENCIA,
                        CODATRIBUTO = evaCalAtributo.CODATRIBUTO,
                        ACTIVIDAD = item.ACTIVIDAD
                    };

                    // Activities are matched only by code. Stored activities that are missing from
                    // the submitted list are left as they are, not deleted.
                    if (evaCalAtributoActividadLista != null && evaCalAtributoActividadLista.Exists(x => x.CODEVACALATRIBUTOACTIVIDAD == item.CODEVACALATRIBUTOACTIVIDAD))
                        _evaluacionConcertarBD.ActualizarEvaCalAtributoActividad(evaCalAtributoActividad);
                    else 
                    {
                        // The new code is the data-access helper's value plus one, read inside the
                        // transaction for each inserted activity.
                        evaCalAtributoActividad.CODEVACALATRIBUTOACTIVIDAD = _evaluacionConcertarBD.ObtenerCodEvaCalAtributoActividad() + 1;
                        _evaluacionConcertarBD.InsertarEvaCalAtributoActividad(evaCalAtributoActividad);
                    }
                }

                EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
                // Only an Asignado evaluation moves to Iniciado; Iniciado and NoFormalizado keep
                // their state.
                if (evaluacionEmpleado3.CODEVALUACIONESTADO == (decimal)Modelo.EvaluacionEstadoGerentes.Asignado)
                    _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, Modelo.EvaluacionEstadoGerentes.Iniciado);

                _evaluacionConcertarBD.CommitTransaction();
            }
            catch (Exception)
            {
                _evaluacionConcertarBD.RollbackTransaction();
                // Using throw; keeps the original exception and its stack trace after the
                // rollback.
                throw;
            }
        }
        #endregion EditarConcertacionGerente

        #region EditarConcertacionGerenteNoAplica
        /// <summary>
        /// The same state, Director and non-zero attribute checks as the full edit, without the
        /// field, date or weight rules.
        /// </summary>
        private void ValidarEditarConcertacionGerenteNoAplica(GerenteConcertacionViewModel gerenteConcertacionViewModel)
        {
            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;
            if (evaCalAtributo == null)
                throw new ApplicationException("Error en los datos");

            EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
            if (evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Asignado && 
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Iniciado &&
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.NoFormalizado)
                throw new ApplicationException("Solo se puede editar una concertación que se encuentra en estado asignado, iniciado o no formalizado");

            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, true).FirstOrDefault(x => x.CODEVALUACIONROL == (decimal)EvaluacionRol.Director);
            if (evaluacionEmpleadoRol == null)
                throw new ApplicationException("No se ha asignado un evaluador al gerente. No es posible continuar con el proceso de concertación");

            if (evaCalAtributo.CODATRIBUTO == 0)
                throw new ApplicationException("El campo COMPROMISO no es válido");
        }

        /// <summary>
        /// Marks a commitment as applicable or not, depending on NoAplica, inside one transaction.
        /// All of its stored activities are deleted, and the record is inserted or updated with
        /// only its keys, type and APLICA flag. The evaluation then moves to Iniciado whatever its
        /// earlier allowed state was.
        /// </summary>
        public void EditarConcertacionGerenteNoAplica(GerenteConcertacionViewModel gerenteConcertacionViewModel)
        {
            ValidarEditarConcertacionGerenteNoAplica(gerenteConcertacionViewModel);

            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;

            try
            {
                _evaluacionConcertarBD.BeginTransaction();
                // For every commitment except the additional-percentage one, throws unless the
                // data-access helper reports a later commitment, which enforces the order shown in
                // the message.
                if (evaCalAtributo.CODATRIBUTO != gerenteConcertacionViewModel.CodAtributoPorcentajeAdicional)
                {
                    Boolean existeEvaluacionGerenteAtributoPosterior = _evaluacionConcertarBD.ExisteEvaCalAtributoPosterior(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);
                    if (!existeEvaluacionGerenteAtributoPosterior)
                        throw new ApplicationException("Debe deshabilitar compromisos en orden descendente.");
                }
                
                List<EvaCalAtributoActividad_MED> actividadesLista = SeleccionarEvaCalAtributoActividad(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaCalAtributo.CODATRIBUTO);
                if (!actividadesLista.EstaVacia()) 
                {
                    foreach (EvaCalAtributoActividad_MED item in actividadesLista)
                        _evaluacionConcertarBD.EliminarEvaCalAtributoActividad(item);
                }

                // A new object is built instead of reusing the submitted one, so objectives, dates
                // and weight from the client are not passed to the insert or update.
                EvaCalAtributo_MED evaluacionGerenteAtributoRegistrado = new EvaCalAtributo_MED()
                {
                    CODEVALUACION = evaCalAtributo.CODEVALUACION,
                    CODEMPLEADO = evaCalAtributo.CODEMPLEADO,
                    SECUENCIA = evaCalAtributo.SECUENCIA,
                    CODATRIBUTO = evaCalAtributo.CODATRIBUTO,
                    CODATRIBUTOTIPO = _evaluacionConcertarBD.ObtenerCodAtributoTipo(evaCalAtributo.CODATRIBUTO),
                    APLICA = Convert.ToInt32(!gerenteConcertacionViewModel.NoAplica)
                };

                Boolean existeEvaluacionGerenteAtributo = ExisteEvaCalAtributo(evaluacionGerenteAtributoRegistrado.CODEVALUACION, evaluacionGerenteAtributoRegistrado.CODEMPLEADO, evaluacionGerenteAtributoRegistrado.SECUENCIA, evaluacionGerenteAtributoRegistrado.CODATRIBUTO);
                if (!existeEvaluacionGerenteAtributo)
                    _evaluacionConcertarBD.InsertarEvaCalAtributo(evaluacionGerenteAtributoRegistrado);
                else 
                    _evaluacionConcertarBD.ActualizarEvaCalAtributo(evaluacionGerenteAtributoRegistrado);

                _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, Modelo.EvaluacionEstadoGerentes.Iniciado);

                _evaluacionConcertarBD.CommitTransaction();
            }
            catch (Exception)
            {
                _evaluacionConcertarBD.RollbackTransaction();
                throw;
            }
        }
        #endregion EditarConcertacionGerenteNoAplica

        #region EliminarGerente
        /// <summary>
        /// Deleting an activity is allowed only in the Asignado, Iniciado or NoFormalizado state.
        /// </summary>
        private void ValidarEliminarActividadGerente(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(codEvaluacion, codEmpleado, secuencia);
            if (evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Asignado &&
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Iniciado &&
                evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.NoFormalizado)
                throw new ApplicationException("Solo se puede eliminar una actividad de un proceso asignado, iniciado o no formalizado");
        }

        /// <summary>
        /// Does nothing, without raising an error, when the activity does not exist or belongs to
        /// another evaluation, employee or sequence. The attribute code is not compared.
        /// </summary>
        public void EliminarActividadGerente(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaCalAtributoActividad)
        {
            ValidarEliminarActividadGerente(codEvaluacion, codEmpleado, secuencia);

            EvaCalAtributoActividad_MED evaActividad = SeleccionarEvaCalAtributoActividad(codEvaCalAtributoActividad);
            if (evaActividad != null &&
                evaActividad.CODEVALUACION == codEvaluacion &&
                evaActividad.CODEMPLEADO == codEmpleado &&
                evaActividad.SECUENCIA == secuencia)
                _evaluacionConcertarBD.EliminarEvaCalAtributoActividad(evaActividad);
        }
        #endregion EliminarGerente

        #region Formalizacion
        /// <summary>
        /// Requires both the agreed percentage and the weight total to be at least 100, then sets
        /// the state to Concertado. If an evaluator is assigned, it notifies them with the current
        /// user as sender; with no evaluator the state still changes and no notification is sent.
        /// No transaction surrounds these steps.
        /// </summary>
        public async Task SolicitarFormalizacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Int32 porcentajeConcertado = ObtenerPorcentajeConcertadoGerentes(codEvaluacion, codEmpleado, secuencia);
            Int32 avancePonderado = ObtenerAvancePonderadoGerentes(codEvaluacion, codEmpleado, secuencia);
            if (porcentajeConcertado < 100 || avancePonderado < 100)
                throw new ApplicationException("No se puede solicitar formalización de una evaluación que no se ha concertado y ponderado al 100%");

            _evaluacionEmpleado3Prc.ActualizarGerenteEstado(codEvaluacion, codEmpleado, secuencia, Modelo.EvaluacionEstadoGerentes.Concertado);
            EvaluacionEmpleadoRol_MED evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(codEvaluacion, codEmpleado, secuencia);
            if (evaluador != null)
            {
                using (NotificacionPrc prcNotificacion = new NotificacionPrc(Motor))
                {
                    String descripcion = "le solicitó formalizar el proceso de evaluación gerentes";
                    String url = "/ED/EvaluacionDesempenoEL/GerentesConcertar/Formalizar";
                    String parametros = String.Format("?codEvaluacion={0}&codEmpleado={1}&secuencia={2}", codEvaluacion, codEmpleado, secuencia);

                    // decimal.Parse throws if the current user identifier is not numeric, and the
                    // status has already been saved by that point.
                    await prcNotificacion.NotificacionInsertar(evaluador.CODEMPLEADOROL, decimal.Parse(Motor.Certificado.Usuario), 10, 1, descripcion, "EVGESOFO", url, parametros);
                }
            }
        }

        /// <summary>
        /// Only the assigned evaluator may answer: the current user must equal the evaluator's
        /// employee code. The peer must pass the employee check, and the observations and the
        /// answer must not be blank. The Concertado state is required only when the answer is "F";
        /// any other non-blank answer skips that check.
        /// </summary>
        private EvaluacionEmpleadoRol_MED ValidarFormalizarGerente(GerenteConcertacionViewModel gerenteConcertacionViewModel)
        {
            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;
            if (evaCalAtributo == null)
                throw new ApplicationException("Error en los datos");

            EvaluacionEmpleadoRol_MED evaluador = _evaluacionEmpleado3Prc.SeleccionarEvaluador(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
            if (evaluador == null || evaluador.CODEMPLEADOROL != Convert.ToDecimal(Motor.Certificado.Usuario))
                throw new ApplicationException("Tiene que ser el evaluador asignado para poder formalizar este proceso");

            // The returned employee is discarded, so this call acts only as a check, and it runs
            // before the text fields are checked.
            _clasesGeneralesPrc.ValidarEmpleado(gerenteConcertacionViewModel.CodEmpleadoPar.ToString(), true);

            if (String.IsNullOrWhiteSpace(gerenteConcertacionViewModel.ObservacionesEvaluador))
                throw new ApplicationException("El campo no es válido");

            if (String.IsNullOrWhiteSpace(gerenteConcertacionViewModel.Respuesta))
                throw new ApplicationException("El campo no es válido");

            EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
            if (gerenteConcertacionViewModel.Respuesta == "F" && evaluacionEmpleado3.CODEVALUACIONESTADO != (decimal)Modelo.EvaluacionEstadoGerentes.Concertado)
                throw new ApplicationException("Solo se puede formalizar una evaluación que se encuentra en estado concertado");

            return evaluador;
        }

        /// <summary>
        /// Records the evaluator's observations, inserts or updates the peer role, sets the state
        /// to Formalizado for answer "F" and NoFormalizado otherwise, and sends the matching
        /// notifications. On formalization it queues the annex report and returns the request code
        /// as a string, or the exception message if queuing fails; a rejection returns an empty
        /// string. These writes do not run in a transaction.
        /// </summary>
        public async Task<String> FormalizarGerente(GerenteConcertacionViewModel gerenteConcertacionViewModel) 
        {
            EvaluacionEmpleadoRol_MED evaluador = ValidarFormalizarGerente(gerenteConcertacionViewModel);
            EvaCalAtributo_MED evaCalAtributo = gerenteConcertacionViewModel.EvaCalAtributo_MED;
            EvaluacionEmpleado3_MED evaluacionEmpleado3 = _evaluacionEmpleado3Prc.Seleccionar(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);

            evaluador.OBSERVACIONES = gerenteConcertacionViewModel.ObservacionesEvaluador;
            _evaluacionEmpleado3Prc.ActualizarObservacionesEmpleadoRol(evaluador);
            
            // The role list is read before the peer is saved. A newly inserted peer is therefore
            // not in this list, while an existing peer entry is the same object updated below, so
            // later notifications use its new code.
            List<EvaluacionEmpleadoRol_MED> evaluacionEmpleadoRolLista = _evaluacionEmpleado3Prc.SeleccionarEmpleadoRol(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, true);
            
            EvaluacionEmpleadoRol_MED evaluacionEmpleadoRol = evaluacionEmpleadoRolLista.FirstOrDefault(x => x.CODEVALUACIONROL == (decimal)EvaluacionRol.Par);
            if (evaluacionEmpleadoRol == null)
                _evaluacionEmpleado3Prc.InsertarEmpleadoRol(evaluacionEmpleado3, gerenteConcertacionViewModel.CodEmpleadoPar, EvaluacionRol.Par, true);
            else 
            {
                evaluacionEmpleadoRol.CODEMPLEADOROL = gerenteConcertacionViewModel.CodEmpleadoPar;
                _evaluacionEmpleado3Prc.ActualizarEmpleadoRol(evaluacionEmpleadoRol);
            }
            
            Modelo.EvaluacionEstadoGerentes evaluacionEstadoGerentes = gerenteConcertacionViewModel.Respuesta == "F" ? Modelo.EvaluacionEstadoGerentes.Formalizado : Modelo.EvaluacionEstadoGerentes.NoFormalizado;
            _evaluacionEmpleado3Prc.ActualizarGerenteEstado(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA, evaluacionEstadoGerentes);
            using (NotificacionPrc prcNotificacion = new NotificacionPrc(Motor))
            {
                String parametros = String.Format("?codEvaluacion={0}&codEmpleado={1}&secuencia={2}", evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO, evaCalAtributo.SECUENCIA);
                if (evaluacionEstadoGerentes == Modelo.EvaluacionEstadoGerentes.Formalizado)
                {
                    String descripcion = "formalizó el proceso de evaluación que solicitó";
                    String url = "/ED/EvaluacionDesempenoEL/GerentesConcertar/Concertar";

                    await prcNotificacion.NotificacionInsertar(evaCalAtributo.CODEMPLEADO,
                        decimal.Parse(Motor.Certificado.Usuario), 11, 1, descripcion, "EVGEFOGE", url, parametros);

                    descripcion = String.Format("formalizó la evaluación del gerente con código {0}. Ya puede proceder con la calificación", evaCalAtributo.CODEMPLEADO);
                    url = "/ED/EvaluacionDesempenoEL/GerentesCalificar/CompromisosComunes";

                    // Notifies every listed role except Director. This includes an existing peer
                    // but not one inserted in this call.
                    foreach (EvaluacionEmpleadoRol_MED item in evaluacionEmpleadoRolLista.Where(x => x.CODEVALUACIONROL != (decimal)EvaluacionRol.Director)) {
                        await prcNotificacion.NotificacionInsertar(item.CODEMPLEADOROL,
                            decimal.Parse(Motor.Certificado.Usuario), 11, 1, descripcion, "EVGEFOGE", url, parametros);
                    } 
                    
                }
                else 
                {
                    String descripcion = "no formalizó el proceso de evaluación que solicitó. Por favor revise las observaciones realizadas";
                    String url = "/ED/EvaluacionDesempenoEL/GerentesConcertar/Concertar";

                    await prcNotificacion.NotificacionInsertar(evaCalAtributo.CODEMPLEADO,
                        decimal.Parse(Motor.Certificado.Usuario), 12, 1, descripcion, "EVGENOFO", url, parametros);
                }
            }

            // Errors from report queuing are caught and returned as the result, not thrown,
            // because the state and notifications above have already been saved.
            if (evaluacionEstadoGerentes == Modelo.EvaluacionEstadoGerentes.Formalizado)
            {
                try
                {
                    Int64 codPeticion = GenerarGerentesAnexo1(evaCalAtributo.CODEVALUACION, evaCalAtributo.CODEMPLEADO);
                    return codPeticion.ToString();
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }

            return String.Empty;
        }
        #endregion Formalizacion

        #region ReporteAnexo
        /// <summary>
        /// Queues an asynchronous PDF request for the annex report. The report code comes from
        /// configuration, with 0 rejected. The report row and its parameters are loaded, and only
        /// the parameters named CodEvaluacion and CodEmpleado get values. An XML request is built,
        /// and it is refused if a request with the same key already has status "I" or "P".
        /// Otherwise it is inserted with the report's priority, and the new request code is
        /// returned.
        /// </summary>
        private Int64 GenerarGerentesAnexo1(decimal codEvaluacion, decimal codEmpleado) 
        {
            using (ReporteBD reporteBD = new ReporteBD(Motor))
            {
                String xmlParametros = String.Empty;
                String valorCodigo;
                String valorSufijo;
                String xmlValores = String.Empty;

                // A missing setting defaults to "0", which the next check rejects. A non-numeric
                // setting makes Convert.ToInt32 throw a FormatException instead.
                Int32 codReporte = Convert.ToInt32(Motor.LeerConfiguracion(6218, "0"));
                if (codReporte.Equals(0))
                    throw new ApplicationException("No se puedo ejecutar el anexo 1. El código configurado del reporte no es válido.");

                reporteBD.CargarReporte(codReporte);
                ReporteDs.ReporteDataTable reporteDataTable = (ReporteDs.ReporteDataTable)reporteBD.DataSourceReporte;
                if (reporteDataTable.Rows.Count == 0)
                    throw new ApplicationException("No se puedo ejecutar el anexo 1. El reporte no existe.");

                // Only the first row of the loaded report is used; its Reporte value names the
                // request key below.
                ReporteDs.ReporteRow reporteRow = (ReporteDs.ReporteRow)reporteDataTable.Rows[0];

                reporteBD.CargarParametros(codReporte);
                ReporteDs.ParametroDataTable parametroDataTable = (ReporteDs.ParametroDataTable)reporteBD.DataSourceParametro;
                
                if (parametroDataTable.Rows.Count != 0)
                {
                    for (int i = 0; i < parametroDataTable.Rows.Count; i++)
                    {
                        ReporteDs.ParametroRow parametroRow = (ReporteDs.ParametroRow)parametroDataTable.Rows[i];
                        switch (parametroRow.NombreInterno)
                        {
                            case "CodEvaluacion":
                                valorCodigo = Convertir.NumeroLocalANeutral(codEvaluacion.ToString()); break;
                            case "CodEmpleado":
                                valorCodigo = Convertir.NumeroLocalANeutral(codEmpleado.ToString()); break;
                            default:
                                valorCodigo = String.Empty; break;
                        }

                        // Parameters with other names get an empty value and are left out of both
                        // the XML and the key.
                        if (!String.IsNullOrEmpty(valorCodigo))
                        {
                            valorSufijo = String.Empty;
                            Int32 parametros = Convert.ToInt32(parametroRow.Parametros);
                            // When bit 16 of the parameter flags is set, a % is appended to the
                            // value in the XML but not in the key. For example, flags 17 gives 17
                            // & 16 = 16, so the suffix is added.
                            if ((parametros & 16) == 16) valorSufijo = "%";

                            xmlParametros += String.Format("<Param><Cod>{0}</Cod><Valor>{1}</Valor><TipoDato>{2}</TipoDato></Param>", parametroRow.CodParametro, valorCodigo + valorSufijo, parametroRow.TipoDato);
                            xmlValores = xmlValores + valorCodigo + ",";
                        }

                    }
                }

                // The key has the form Reporte(v1,v2,) with a trailing comma. It is compared
                // against pending requests, so two formalizations of the same evaluation and
                // employee cannot be queued twice.
                xmlValores = reporteRow.Reporte + "(" + xmlValores + ")";

                using (PeticionBD PeticionBD = new PeticionBD(Motor))
                {
                    if (PeticionBD.Existe(xmlValores, "I") || PeticionBD.Existe(xmlValores, "P"))
                        throw new ApplicationException("No se puedo ejecutar el anexo 1. Ya existe una peticion igual esperando a ser procesada");

                    String xmlDts = "<?xml version='1.0' encoding='ISO-8859-1' ?>\r\n                        " +
                                    @"<PeticionReporte>" +
                                        String.Format(@"<CodReporte>{0}</CodReporte>", codReporte) +
                                        "<Formato>PDF</Formato>" +
                                        "<Params>" + xmlParametros + "</Params>" +
                                    "</PeticionReporte>";

                    Decimal codPrioridad = reporteBD.Peso(codReporte);
                    Int64 codPeticion = PeticionBD.Insertar(xmlValores, "JR", xmlDts,
                        "ND", "I", codPrioridad, "EL");
                    return codPeticion;
                }
            }
        }
        #endregion ReporteAnexo

        #region Extra
        /// <summary>
        /// Returns the share of catalog commitments that have a stored record of the
        /// managerial-commitments type, using integer division. Example: 3 records against 4
        /// catalog rows gives 3 * 100 / 4 = 75, and 2 of 3 gives 66. Returns 0 when there are no
        /// records or the catalog is empty, which also avoids dividing by zero.
        /// </summary>
        public Int32 ObtenerPorcentajeConcertadoGerentes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Int32 porcentaje = 0;

            // Records of every APLICA value are counted, because the overload is called without
            // validarQueAplica.
            List<EvaCalAtributo_MED> lstEvaCalAtributos = SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia).Where(x => x.CODATRIBUTOTIPO == _evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales).ToList();
            LsSel lsSel = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales, false, false, false, false);
            Int32 cantidadCompromisos = lsSel.DataSource.Rows.Count;

            if (!lstEvaCalAtributos.EstaVacia() && cantidadCompromisos > 0)
            {
                Int32 cantidadCompromisosConcertados = lstEvaCalAtributos.Count;
                porcentaje = cantidadCompromisosConcertados * 100 / cantidadCompromisos;
            }

            return porcentaje;
        }

        /// <summary>
        /// Sums the weights of the managerial-type commitments, leaving out the
        /// additional-percentage attribute so that its fixed weight of 5 is not counted; a null
        /// weight counts as 0. Example: weights 30, 40 and null give 70. Convert.ToInt32 rounds a
        /// fractional total to the nearest integer, with ties going to the even one.
        /// </summary>
        public Int32 ObtenerAvancePonderadoGerentes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            Int32 avancePonderado = 0;

            List<EvaCalAtributo_MED> lstEvaCalAtributos = SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia).Where(x => x.CODATRIBUTOTIPO == _evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales && x.CODATRIBUTO != _evaluacionEmpleado3Prc.CodAtributoPorcentajeAdicional).ToList();
            LsSel lsSel = _clasesGeneralesPrc.CargarListaAtributo(_evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales, false, false, false, false);

            if (!lstEvaCalAtributos.EstaVacia())
            {
                decimal? peso = lstEvaCalAtributos.Sum(x => x.PESO ?? 0);
                avancePonderado = Convert.ToInt32(peso);
            }

            return avancePonderado;
        }

        /// <summary>
        /// Converts the role to its decimal code and the active flag to 1 or 0 before the
        /// data-access query.
        /// </summary>
        public Boolean ExisteCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, Modelo.EvaluacionRol evaluacionRol, Boolean rolActivo)
        {
            return _evaluacionConcertarBD.ExisteCalificacion(codEvaluacion, codEmpleado, secuencia, (decimal)evaluacionRol, Convert.ToInt32(rolActivo));
        }

        /// <summary>
        /// Returns the type code of an attribute straight from the data-access helper; the edit
        /// paths use the same lookup to set CODATRIBUTOTIPO before saving.
        /// </summary>
        public decimal ObtenerCodAtributoTipo(decimal codAtributo)
        {
            return _evaluacionConcertarBD.ObtenerCodAtributoTipo(codAtributo);
        }
        #endregion Extra
    }
}
