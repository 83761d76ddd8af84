/*
 * Holds a decimal CODRESPONSABLE and several string flags. ESNOVEDADPADRECOTIZANTE alone lacks the
 * nullable mark, though it still starts null.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoNovedad_MFM
    {
        public decimal CODTIPONOVEDAD { get; set; }
        public string? TIPONOVEDAD { get; set; }
        public decimal CODRESPONSABLE { get; set; }
        public string? REQUIERECOTIZANTEACTIVO { get; set; }
        public string? REQUIEREBENEFICIARIOACTIVO { get; set; }
        public string? ESNOVEDADBENEFICIARIO { get; set; }
        public string? ESNOVEDADCOTIZANTE { get; set; }
        public string ESNOVEDADPADRECOTIZANTE { get; set; }
    }
}
