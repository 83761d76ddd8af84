
/*
 * Has the same three fields as the act request, here for the request-and-settlement operation.
 */
namespace FendaNo.Modelo.PE
{
    public class GestionarSolicitudYLiquidacionOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        public decimal EstadoPaso { get; set; }
    }
}
