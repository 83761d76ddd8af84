/*
 * Transition rule for a benefit process. It links a step and its state to an optional next step
 * and a benefit state code.
 */
using FendaNo.Modelo.Particular.PE;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class ProcesoAccion_MPE
    {
        public decimal CODPROCESOACCION { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        /// <summary>
        /// This is the only nullable field; a null next step means no following step is recorded.
        /// </summary>
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
    }
}
