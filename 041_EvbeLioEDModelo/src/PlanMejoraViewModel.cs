/*
 * Carries one improvement-plan entry for a screen, pairing text to show with code fields that
 * match the EvaluacionPlanMejora_MED columns.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Pantalla del plan de mejora de provisionales en EL (ProvisionalPlanMejoraController,
    /// EvaluacionAdmProvisionalELPrc); sin CodEvaluacionPlanMejora es uno nuevo.
    /// </summary>
    public class PlanMejoraViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        /// <summary>
        /// These three dates are held as text, while the two follow-up dates at the end are
        /// DateTime?.
        /// </summary>
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }
        public decimal CodComponenteLaboral { get; set; }
        public decimal? CodEvaluacionPlanMejora { get; set; }
        /// <summary>
        /// Not nullable, unlike the row's CODATRIBUTOGRUPO, so an unset group reads as 0.
        /// </summary>
        public decimal CodAtributoGrupo { get; set; }
        /// <summary>
        /// These codes are nullable like the matching row fields, so a missing code stays null
        /// instead of becoming 0.
        /// </summary>
        public decimal? CodAtributoTipo { get; set; }
        public decimal? CodAtributo { get; set; }
        public decimal? CodAccionMejora { get; set; }
        public decimal? CodSeguimientoIni { get; set; }
        public decimal? CodSeguimientoFin { get; set; }
        public string ObservacionesPlanMejora { get; set; }
        public DateTime? FechaSeguimientoIni { get; set; }
        public DateTime? FechaSeguimientoFin { get; set; }
    }
}
