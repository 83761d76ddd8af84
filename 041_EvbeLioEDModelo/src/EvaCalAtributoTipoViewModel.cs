/*
 * View models around attribute types: EvaCalAtributoTipoViewModel is filled from an
 * EvaCalAtributoTipo_MED through Cargar, while DetalleCambioAtributoTipo and HistorialRefrendacion
 * are plain carriers for a change detail and for initial versus current Entregable and activity
 * values. Each rating appears twice, with suffixes 1 and 2, as a nullable code and plan flag
 * paired with text labels.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.ED.Modelo
{
    public class EvaCalAtributoTipoViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public string Entregable { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Codes and flags are nullable and copied as is from the source record, so null here means
        /// the source field was null.
        /// </summary>
        public decimal? CodCalificacionConsolidada1 { get; set; }
        public string CalificacionConsolidada1 { get; set; }
        public decimal? AplicaPlanMejora1 { get; set; }
        public string AplicaPlanMejoraTexto1 { get; set; }
        public decimal? CodCalificacionConsolidada2 { get; set; }
        public string CalificacionConsolidada2 { get; set; }
        public decimal? AplicaPlanMejora2 { get; set; }
        public string AplicaPlanMejoraTexto2 { get; set; }

        /// <summary>
        /// Copies the keys, Entregable and the four suffixed code and flag values; Descripcion,
        /// both CalificacionConsolidada texts and both AplicaPlanMejoraTexto fields are left
        /// untouched, so a caller must fill those labels separately. A null argument is ignored and
        /// the object keeps its previous values. CODATRIBUTOGRUPO is not copied because this model
        /// has no matching property.
        /// </summary>
        public void Cargar(EvaCalAtributoTipo_MED evaCalAtributoTipo_MED)
        {
            if(evaCalAtributoTipo_MED != null)
            {
                this.CodEvaluacion= evaCalAtributoTipo_MED.CODEVALUACION;
                this.CodEmpleado= evaCalAtributoTipo_MED.CODEMPLEADO;
                this.Secuencia= evaCalAtributoTipo_MED.SECUENCIA;
                this.CodAtributoTipo = evaCalAtributoTipo_MED.CODATRIBUTOTIPO;
                this.Entregable = evaCalAtributoTipo_MED.ENTREGABLE;
                this.CodCalificacionConsolidada1 = evaCalAtributoTipo_MED.CODCALIFICACIONCONSOLIDADA1;
                this.AplicaPlanMejora1 = evaCalAtributoTipo_MED.APLICAPLANMEJORA1;
                this.CodCalificacionConsolidada2 = evaCalAtributoTipo_MED.CODCALIFICACIONCONSOLIDADA2;
                this.AplicaPlanMejora2 = evaCalAtributoTipo_MED.APLICAPLANMEJORA2;
            }
        }

    }

    public class DetalleCambioAtributoTipo
    {
        public decimal CodAtributoTipo { get; set; }
        public string Entregable { get; set; }
        public string Actividades { get; set; }
    }

    public class HistorialRefrendacion
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public string EntregableInicial { get; set; }
        public string Entregable { get; set; }
        /// <summary>
        /// Both activity lists are null until assigned, so a comparison of initial and current
        /// activities must check them first.
        /// </summary>
        public List<string> ActividadesIniciales { get; set; }
        public List<string> Actividades { get; set; }
    }
}
