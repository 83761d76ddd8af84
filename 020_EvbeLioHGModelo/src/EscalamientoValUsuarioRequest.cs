/*
 * Argument of IEscalamientoService.ValidarUsuarioInactivo: an escalation code and an
 * escalated-area code.
 */
namespace EvbeLio.HG.Modelo
{
    public class EscalamientoValUsuarioRequest
    {
        public decimal CodEscalamiento { get; set; }
        public decimal CodAreaEscalado { get; set; }
    }
}
