/*
 * Request shape carrying only an optional link state code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class SolicitudReporteRegistraduria_M
    {
        public decimal? CodVinculacionEstado { get; set; }
    }
}
