/*
 * Carries what the bonus pension response edit screen needs: the prestación, the mode, bonus type
 * and subtype codes with names, the employee, the workflow step and its state.
 */
namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Respuesta a una solicitud de bono pensional en edicion (PE/BonoRespuesta/Editar, BonoRespuestaPrc).
    /// </summary>
    public class BonoRespuestaEditar_M
    {
        public decimal CodPrestacion { get; set; }
        public string Modo { get; set; }
        public decimal CodTipoBono { get; set; }
        public string TipoBono { get; set; }
        public decimal CodSubTipoBono { get; set; }
        public string SubTipoBono { get; set; }
        public string Empleado { get; set; }
        public decimal PasoFlujo { get; set; }
        public string EstadoPaso { get; set; }
        /// <summary>
        /// Unlike the other members, the response record starts as a new empty instance rather than
        /// null.
        /// </summary>
        public BonoRespuesta_MPE BonoRespuesta { get; set; } = new BonoRespuesta_MPE();
    }
}
