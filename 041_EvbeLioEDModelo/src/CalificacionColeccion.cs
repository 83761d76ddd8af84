/*
 * Groups a list of string values under the CodEvaluacion, CodEmpleado, Secuencia, CodAtributoGrupo
 * and CodAtributoTipo keys plus a Semestre number.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class CalificacionColeccion
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodAtributoGrupo { get; set; }
        public decimal CodAtributoTipo { get; set; }
        public int Semestre { get; set; }
        /// <summary>
        /// Valores has no initializer, so it is null until a caller assigns a list.
        /// </summary>
        public List<string> Valores { get; set; }
    }
}
