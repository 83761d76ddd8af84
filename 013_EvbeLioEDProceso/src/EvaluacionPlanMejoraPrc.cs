/*
 * Loads and saves an improvement plan for one employee's evaluation, keyed by evaluation code,
 * employee code and sequence. Loading always fetches the total score from the grading process and,
 * when a plan code is given, adds the stored plan's dates and actions. Saving checks the
 * evaluation's state and score, inserts or updates the plan, and then notifies the evaluated
 * employee. Both helper objects are built from the shared Motor in the constructor and released in
 * Dispose.
 */
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Threading.Tasks;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionPlanMejoraPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private EvaluacionPlanMejoraBD _evaluacionPlanMejoraBD;
        private EvaluacionCalificarPrc _evaluacionCalificarPrc;

        public EvaluacionPlanMejoraPrc(EVROLIN.HG.BD.Motor MotorPrc) : base(MotorPrc)
        {
            _evaluacionPlanMejoraBD = new EvaluacionPlanMejoraBD(Motor);
            _evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor);
        }

        /// <summary>
        /// Helpers are disposed only when disposing is true, but the fields are nulled either way,
        /// so any later call on this instance fails on a null field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluacionPlanMejoraBD.Dispose();
                _evaluacionCalificarPrc.Dispose();
            }
            _evaluacionPlanMejoraBD = null;
            _evaluacionCalificarPrc = null;

            base.Dispose(disposing);
        }

        public PlanMejoraGerentesViewModel CargarPlanMejoraGerentesViewModel(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codEvaluacionPlanMejora)
        {
            var planMejoraGerentesViewModel = new PlanMejoraGerentesViewModel() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia, CodEvaluacionPlanMejora = codEvaluacionPlanMejora };
            // The score is loaded even when there is no plan yet, so the caller can show it and
            // later submit it to EditarPlanMejora for the 75 check.
            planMejoraGerentesViewModel.Puntaje = _evaluacionCalificarPrc.ObtenerPuntajeTotal(codEvaluacion, codEmpleado, secuencia);

            // With no plan code, the model is returned with default dates and null actions, which
            // represents a new plan.
            if (planMejoraGerentesViewModel.CodEvaluacionPlanMejora != null)
            {
                var modeloPlanMejora = _evaluacionPlanMejoraBD.SelecionarModelo(planMejoraGerentesViewModel);

                // validaFecha turns a null column into DateTime's default value instead of
                // throwing.
                planMejoraGerentesViewModel.FechaElaboracion = this.validaFecha(modeloPlanMejora.FECHAELABORACIONPLAN);
                planMejoraGerentesViewModel.FechaCumplimiento = this.validaFecha(modeloPlanMejora.FECHACUMPLIMIENTOPLAN);
                planMejoraGerentesViewModel.AccionesMejora = modeloPlanMejora.ACCIONESMEJORAMIENTO;
            }

            return planMejoraGerentesViewModel;
        }

        public async Task EditarPlanMejora(PlanMejoraGerentesViewModel planMejoraGerentesViewModel)
        {
            using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor))
            {
                var evaluacionEmpleado = evaluacionEmpleado3Prc.Seleccionar(planMejoraGerentesViewModel.CodEvaluacion, planMejoraGerentesViewModel.CodEmpleado, planMejoraGerentesViewModel.Secuencia);
                // Only evaluations whose state code is 3 are accepted; the error message names
                // that state CALIFICADO.
                if (evaluacionEmpleado.CODEVALUACIONESTADO != 3m)
                    throw new ApplicationException("Solo se puede asignar un plan de mejora a una evaluación en estado CALIFICADO");
            }

            // The score is taken from the submitted view model, not reloaded here; a score of 75
            // passes, and 75.5 is rejected.
            if (planMejoraGerentesViewModel.Puntaje > 75)
                throw new ApplicationException("No se puede asignar un plan de mejora cuando el total de la evaluación es mayor a 75%");

            var evaluacionPlanMejora_MED = new EvaluacionPlanMejora_MED()
            {
                CODEVALUACION = planMejoraGerentesViewModel.CodEvaluacion,
                CODEMPLEADO = planMejoraGerentesViewModel.CodEmpleado,
                SECUENCIA = planMejoraGerentesViewModel.Secuencia,
                FECHAELABORACIONPLAN = planMejoraGerentesViewModel.FechaElaboracion,
                FECHACUMPLIMIENTOPLAN = planMejoraGerentesViewModel.FechaCumplimiento,
                ACCIONESMEJORAMIENTO = planMejoraGerentesViewModel.AccionesMejora
            };

            if (planMejoraGerentesViewModel.CodEvaluacionPlanMejora == null)
            {
                // The new plan code is the value returned for this evaluation key plus one, for
                // example 2 gives 3. It is also written back to the view model, so the caller sees
                // the assigned code.
                planMejoraGerentesViewModel.CodEvaluacionPlanMejora = _evaluacionPlanMejoraBD.ObtenerCodEvaluacionPlanMejora(planMejoraGerentesViewModel.CodEvaluacion, planMejoraGerentesViewModel.CodEmpleado, planMejoraGerentesViewModel.Secuencia) + 1;
                evaluacionPlanMejora_MED.CODEVALUACIONPLANMEJORA = planMejoraGerentesViewModel.CodEvaluacionPlanMejora.Value;
                _evaluacionPlanMejoraBD.InsertarEvaluacionPlanMejora(evaluacionPlanMejora_MED);
            }
            else
            {
                evaluacionPlanMejora_MED.CODEVALUACIONPLANMEJORA = planMejoraGerentesViewModel.CodEvaluacionPlanMejora.Value;
                _evaluacionPlanMejoraBD.ActualizarEvaluacionPlanMejora(evaluacionPlanMejora_MED);
            }

            // The notification is sent after either the insert or the update. Decimal.Parse throws
            // if the certificate's user value is not numeric.
            using (EVROLIN.HG.Proceso.NotificacionPrc prcNotificacion = new EVROLIN.HG.Proceso.NotificacionPrc(Motor))
            {
                var descripcion = "le creó un plan de mejora para el proceso de evaluación actual";
                var url = "/ED/EvaluacionDesempenoEL/GerentesPlanMejoraEL/Editar";
                // The query string carries all four key values, so the link reopens exactly this
                // plan, including a newly assigned code.
                var parametros = $"?codEvaluacion={planMejoraGerentesViewModel.CodEvaluacion}&codEmpleado={planMejoraGerentesViewModel.CodEmpleado}&secuencia={planMejoraGerentesViewModel.Secuencia}&codEvaluacionPlanMejora={evaluacionPlanMejora_MED.CODEVALUACIONPLANMEJORA}";
                await prcNotificacion.NotificacionInsertar(
                    planMejoraGerentesViewModel.CodEmpleado,
                    Decimal.Parse(Motor.Certificado.Usuario),
                    14m,
                    1,
                    descripcion,
                    "EVGEPLME",
                    url,
                    parametros);
            }
        }

        /// <summary>
        /// The value is converted to text and then parsed, so parsing follows the current culture's
        /// date format.
        /// </summary>
        private DateTime validaFecha(object oFecha)
        {
            DateTime inicio = new DateTime();
            if (oFecha != null)
                inicio = Convert.ToDateTime(Convert.ToString(oFecha));
            return inicio;
        }
    }
}
