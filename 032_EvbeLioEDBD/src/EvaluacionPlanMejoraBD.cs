/*
 * Reads and writes the improvement plans of an evaluation through a context object of its own that
 * is created with the Motor. Rows are found by the four-part key of evaluation, employee, sequence
 * and plan code. ObtenerCodEvaluacionPlanMejora gives the highest plan code in use, and inserts
 * and updates are saved at once with SaveChanges after a permission check. Dispose releases the
 * context.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Planes de mejora de la evaluacion de un gerente (EVALUACIONPLANMEJORA_TED), sobre BDContextoEvaluacionDesempeno,
    /// para EvaluacionPlanMejoraPrc.
    /// </summary>
    public class EvaluacionPlanMejoraBD : BaseBD
    {
        #region "Variables"

        /// <summary>
        /// Each instance owns its context, so SaveChanges commits only the changes this context is
        /// tracking.
        /// </summary>
        private BDContextoEvaluacionDesempeno _contexto;
        #endregion

        #region "Constructores"

        public EvaluacionPlanMejoraBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
        }
        #endregion

        #region "Destructores"

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed only when disposing is true, and the field is set to
                // null in both cases.
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }
        #endregion

        #region "Consultas"

        public EvaluacionPlanMejora_MED SelecionarModelo(PlanMejoraGerentesViewModel planMejoraGerentesViewModel)
        {
            // All four key parts must match. The result is null when no plan matches.
            return _contexto.EvaluacionPlanMejora_MED.FirstOrDefault(x => x.CODEVALUACION == planMejoraGerentesViewModel.CodEvaluacion && x.CODEMPLEADO == planMejoraGerentesViewModel.CodEmpleado
                && x.SECUENCIA == planMejoraGerentesViewModel.Secuencia && x.CODEVALUACIONPLANMEJORA == planMejoraGerentesViewModel.CodEvaluacionPlanMejora);
        }

        /// <summary>
        /// El mayor codigo de plan de mejora de la evaluacion del empleado, o 0 si no tiene ninguno.
        /// </summary>
        public decimal ObtenerCodEvaluacionPlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // The cast to decimal? makes Max return null on an empty set instead of throwing, and
            // ?? turns that null into 0. Example: plans 1 and 3 give 3, and no plans give 0.
            return _contexto.EvaluacionPlanMejora_MED
                .Where(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia)
                .Select(x => (decimal?)x.CODEVALUACIONPLANMEJORA).Max() ?? 0;
        }
        #endregion

        #region "Actualizaciones"

        public void InsertarEvaluacionPlanMejora(EvaluacionPlanMejora_MED evaluacionPlanMejora)
        {
            Motor.Seguridad.Permiso("EvaluacionPlanMejora_TED", "I");

            // The entity is added and saved at once, so it must already carry its full four-part
            // key.
            _contexto.EvaluacionPlanMejora_MED.Add(evaluacionPlanMejora);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Copia las fechas y las acciones del plan de un gerente, los datos que EvaluacionPlanMejoraPrc edita.
        /// </summary>
        public void ActualizarEvaluacionPlanMejora(EvaluacionPlanMejora_MED evaluacionPlanMejora)
        {
            Motor.Seguridad.Permiso("EvaluacionPlanMejora_TED", "U");

            // Find takes the key values in this order: evaluation, employee, sequence and plan
            // code. A missing row raises an ApplicationException before anything is changed.
            EvaluacionPlanMejora_MED registro = _contexto.EvaluacionPlanMejora_MED.Find(evaluacionPlanMejora.CODEVALUACION, evaluacionPlanMejora.CODEMPLEADO, evaluacionPlanMejora.SECUENCIA, evaluacionPlanMejora.CODEVALUACIONPLANMEJORA);
            if (registro == null)
                throw new ApplicationException("No se encuentra el registro");

            // Only these three fields are copied onto the tracked row; the other values of the
            // object passed in are ignored.
            registro.FECHAELABORACIONPLAN = evaluacionPlanMejora.FECHAELABORACIONPLAN;
            registro.FECHACUMPLIMIENTOPLAN = evaluacionPlanMejora.FECHACUMPLIMIENTOPLAN;
            registro.ACCIONESMEJORAMIENTO = evaluacionPlanMejora.ACCIONESMEJORAMIENTO;
            _contexto.SaveChanges();
        }
        #endregion
    }
}
