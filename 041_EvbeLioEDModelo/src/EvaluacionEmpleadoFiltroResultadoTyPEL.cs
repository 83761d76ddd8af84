/*
 * Same result row as the general-information one, plus a stored numeric eventuality value exposed
 * as a boolean.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.ED.Modelo
{
    //Modelo para la info general del empleado
    public class EvaluacionEmpleadoFiltroResultadoTyPEL
    {
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string EvaluacionEstado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal TieneEventualidadValor { get; set; }

        /// <summary>
        /// NotMapped keeps the computed flag out of data mapping. It is true only when
        /// TieneEventualidadValor equals 1, so values such as 0, 2 or -1 all read as false.
        /// </summary>
        [NotMapped]
        public bool TieneEventualidad => TieneEventualidadValor == 1;


    }
}
