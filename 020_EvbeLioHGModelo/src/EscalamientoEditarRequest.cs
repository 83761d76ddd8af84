/*
 * Argument of IEscalamientoService.CargarEditar: an escalation code plus a user string.
 */
namespace EvbeLio.HG.Modelo
{
    public class EscalamientoEditarRequest
    {
        public decimal CodEscalamiento { get; set; }
        public string Usuario { get; set; }
    }
}
