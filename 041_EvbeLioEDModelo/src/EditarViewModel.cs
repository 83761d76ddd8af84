/*
 * Edit-form model for one CodEvaluacion, CodEmpleado and Secuencia record: it names the component
 * group and type, holds the Entregable text with its activity list, and records a change reason
 * code and date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.ED.Modelo
{
    public class EditarViewModel
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public decimal CodComponenteGrupo { get; set; }
        public decimal CodComponenteTipo { get; set; }
        public string ComponenteGrupo { get; set; }
        public string ComponenteTipo { get; set; }
        public string Entregable { get; set; }
        /// <summary>
        /// No initializer, so the list is null until assigned.
        /// </summary>
        public List<AtributoTipoActividad> AtributoTipoActividadLista { get; set; }
        public decimal CodMotivoCambio { get; set; }
        /// <summary>
        /// FechaCambio is non-nullable, so an unset value reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime FechaCambio { get; set; }
    }
}
