/*
 * Evidence form model. It holds the codes that identify evaluation, employee and evidence, the
 * evidence fields, header text for display, file-handling settings, three evidence type codes and
 * the attached files. TipoEvidenciaViewModel gives, for one evidence type, int switches for the
 * deliverable and activity parts.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvidenciaViewModel
    {
        //CODIGOS
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        /// <summary>
        /// Nullable, so the form can carry an evidence that has no code yet.
        /// </summary>
        public decimal? CodEvidencia { get; set; }
        public decimal CodTipoEvidencia { get; set; }
        public decimal CodMotivoEvidencia { get; set; }

        public string Evidencia { get; set; }
        public string Responsable { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date reads DateTime.MinValue.
        /// </summary>
        public DateTime Fecha { get; set; }

        public decimal? CodAtributoTipo { get; set; }
        public decimal? CodActividad { get; set; }
        public decimal? CodEvaluacionPlanMejora { get; set; }
        public decimal? CodAtributoGrupoPM { get; set; }
        public decimal? CodAtributoTipoPM { get; set; }
        public decimal? CodAtributoPM { get; set; }
        public decimal? CodAccionMejora { get; set; }
        public string Observaciones { get; set; }

        //DATOS
        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }

        public decimal CodComponenteLaboral { get; set; }

        
        //Controles para el borrado y adición de archivos
        public string ExtensionesPermitidas { get; set; }
        /// <summary>
        /// Three evidence type codes, kept on the model so the form can compare CodTipoEvidencia
        /// against them.
        /// </summary>
        public decimal EvidenciaTipoActividad { get; set; }
        public decimal EvidenciaTipoEntregableFinal { get; set; }
        public decimal EvidenciaTipoPlanMejora { get; set; }

        public string Evidencia2 { get; set; }
        /// <summary>
        /// Starts as an empty list, so a form with no files has Archivos empty rather than null.
        /// </summary>
        public List<EvaEvidenciaArchivo_MED> Archivos { get; set; } = new List<EvaEvidenciaArchivo_MED>();
       
    }
    //Modelo para mostrar entregable o seguimiento en componente de evidencia
    public class TipoEvidenciaViewModel
    {
        public decimal CodTipoEvidencia { get; set; }
        /// <summary>
        /// int switches rather than bools, one for the deliverable part and one for the activity
        /// part.
        /// </summary>
        public int ActivarEntregable { get; set; }
        public int ActivarActividad { get; set; }
    }

}
