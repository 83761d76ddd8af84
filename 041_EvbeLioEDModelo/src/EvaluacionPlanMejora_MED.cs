using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de EVALUACIONPLANMEJORA_TED: una accion del plan de mejora de un evaluado. El plan de un gerente
    /// (EvaluacionPlanMejoraPrc) lleva fechas y acciones; el de un provisional (EvaluacionAdmProvisionalELPrc) lleva el atributo,
    /// la accion y los seguimientos; por eso los demas campos pueden faltar.
    /// </summary>
    public class EvaluacionPlanMejora_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEVALUACIONPLANMEJORA { get; set; }
        public DateTime? FECHAELABORACIONPLAN { get; set; }
        public DateTime? FECHACUMPLIMIENTOPLAN { get; set; }
        public string ACCIONESMEJORAMIENTO { get; set; }
        public decimal? CODATRIBUTOGRUPO { get; set; }
        public decimal? CODATRIBUTOTIPO { get; set; }
        public decimal? CODATRIBUTO { get; set; }
        public decimal? CODACCIONMEJORA { get; set; }
        public decimal? CODSEGUIMIENTOINI { get; set; }
        public decimal? CODSEGUIMIENTOFIN { get; set; }
    }
}
