/*
 * Per-novedad row for the parent-cotizante case: a UPC value, five string flags for the
 * authorizations and the declaration, and an optional effective date.
 */
namespace FendaNo.Modelo.FM
{
    public class NovedadPadreCotizante_MFM
    {
        public decimal CODNOVEDAD { get; set; }
        public decimal VALORUPC { get; set; }
        public string AUTORIZAVALORUPC { get; set; }
        public string AUTORIZADESCUENTONOMINA { get; set; }
        public string AUTORIZAPAGODIRECTO { get; set; }
        public string AUTORIZANOTIFICACION { get; set; }
        public string DECLAROINFORMACION { get; set; }
        public System.DateTime? FECHAEFECTIVA { get; set; }
    }
}
