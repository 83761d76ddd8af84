
/*
 * Carries prestación search criteria; every field is nullable or a reference, so any may be
 * omitted.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionFiltroRequest
    {
        public decimal? CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodPrestacionEconomica { get; set; }
    }
}
