/*
 * Carries what editing a benefit response needs: benefit code, mode, benefit type and procedure
 * codes with their names, the employee and the response.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTRespuestaEditar_M
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// Starts as a new instance, so its fields can be read before a response is assigned.
        /// </summary>
        public PresOTRespuesta_MPE PresOTRespuesta { get; set; } = new PresOTRespuesta_MPE();
        public string Empleado { get; set; }
    }
}
