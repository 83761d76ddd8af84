/*
 * Request body carrying one CodTramite value as a decimal.
 */
namespace EvbeLio.PP.API.Models
{
    public class TramiteRequest
    {
        public decimal CodTramite { get; set; }
    }
}
