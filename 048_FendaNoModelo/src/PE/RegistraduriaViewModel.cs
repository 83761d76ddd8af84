/*
 * Groups a nullable NumeroDocumento and CodTipoDocumento with a RespuestaRegistraduria_M result
 * held in modelo.
 */
namespace FendaNo.Modelo.PE
{
    public class RegistraduriaViewModel
    {
        public decimal? NumeroDocumento { get; set; }

        public decimal? CodTipoDocumento { get; set; }

        public RespuestaRegistraduria_M modelo { get; set; }

    }
}
