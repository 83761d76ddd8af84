/*
 * Carries a transfer-of-contributions response being edited, with its type, subtype, flow step and
 * step state.
 */
namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Respuesta a una solicitud de traslado de aportes en edicion (PE/TrasladoRespuesta/Editar, TrasladoRespuestaPrc).
    /// </summary>
    public class TrasladoRespuestaEditar_M
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodTipoTraslado { get; set; }
        public string TipoTraslado { get; set; }
        public decimal CodSubTipoTraslado { get; set; }
        public string SubTipoTraslado { get; set; }
        public string Empleado { get; set; }
        public decimal PasoFlujo { get; set; }
        public string EstadoPaso { get; set; }
        /// <summary>
        /// Initialized on construction, so a new instance has a response object even when no other
        /// member is set.
        /// </summary>
        public TrasladoRespuesta_MPE TrasladoRespuesta { get; set; } = new TrasladoRespuesta_MPE();
    }
}
