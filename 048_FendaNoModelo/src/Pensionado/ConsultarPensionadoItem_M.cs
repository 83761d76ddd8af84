/*
 * Holds one row with numeric CodTipoPrestacion and CodPrestacion, type and subtype text,
 * NumRadicado, full name and user type. The document type is text here, while
 * ConsultarPensionadoFiltro_M holds it as a numeric code, so matching the two needs a lookup.
 */
namespace FendaNo.Modelo.Pensionado
{
    public class ConsultarPensionadoItem_M
    {
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public string SubtipoPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public decimal CodPrestacion { get; set; }
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCompleto { get; set; }
        public string TipoUsuario { get; set; }
    }
}
