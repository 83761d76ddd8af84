/*
 * Request object holding three decimal keys and three string payloads, without any validation.
 */
namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Models
{
    public class GuardarCompromisosRequest
    {
        public decimal codEvaluacion { get; set; }
        public decimal codEmpleado { get; set; }
        public decimal secuencia { get; set; }
        /// <summary>
        /// Stored as raw strings; nothing in this class parses jsonLab or jsonComp.
        /// </summary>
        public string jsonLab { get; set; }
        public string jsonComp { get; set; }
        public string detalleCambios { get; set; }
    }
}
