/*
 * Main evaluation screen model: EvaluarViewModel combines keys, display dates, a laboral and a
 * comportamental section, an attribute rating list and two numbered sets of consolidated results,
 * with ComponenteLaboral and ComponenteComportamental as its section types. Both section objects
 * are created at construction, while AtributoCalificacionLista and the activity list inside
 * ComponenteLaboral start null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.ED.Modelo
{
    public class EvaluarViewModel 
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Evaluacion { get; set; }
        /// <summary>
        /// Dates are held as text, so they arrive already formatted and are not parsed or compared
        /// in this model.
        /// </summary>
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }
        public string Empleado { get; set; }
        public decimal CodComponenteGrupo { get; set; }
        public decimal CodComponenteTipo { get; set; }
        public decimal CodComponenteLaboral { get; set; }
        public decimal CodComponenteComportamental { get; set; }
        public ComponenteLaboral ComponenteLaboral { get; set; } = new ComponenteLaboral();
        public ComponenteComportamental ComponenteComportamental { get; set; } = new ComponenteComportamental();
        public List<AtributoCalificacion> AtributoCalificacionLista { get; set; }
        
        /// <summary>
        /// Suffixes 1 and 2 mirror the two rating slots of EvaCalAtributoTipoViewModel: a nullable
        /// code and plan flag, each paired with a text label.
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
        /// Comportamental results and AplicaPlanComportamental values are plain strings, unlike the
        /// nullable decimal laboral codes above.
        /// </summary>
        public string CalificacionComportamental1 { get; set; }
        public string AplicaPlanComportamental1 { get; set; }
        public string CalificacionComportamental2 { get; set; }
        public string AplicaPlanComportamental2 { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string HistorialEvaluadores { get; set; }
        public string ConsolidadoLaboral1 { get; set; }
        public string ConsolidadoComportamental1 { get; set; }
        public string Observaciones1 { get; set; }
        public string ConsolidadoLaboral2 { get; set; }
        public string ConsolidadoComportamental2 { get; set; }
        public string Observaciones2 { get; set; }

    }

    public class ComponenteLaboral
    {
        public decimal? CantidadEntregables { get; set; }
        public string PropositoCargo { get; set; }
        public string Entregable { get; set; }
        /// <summary>
        /// No initializer, so this list is null until assigned even though its parent object is
        /// created.
        /// </summary>
        public List<AtributoTipoActividad> AtributoTipoActividadLista { get; set; }
    }

    public class ComponenteComportamental
    {
        /// <summary>
        /// The property name contains an accented ó, so any code or markup that binds to it by name
        /// must use that exact spelling.
        /// </summary>
        public string Descripción { get; set; }
    }
}
