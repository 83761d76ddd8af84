/*
 * Lookup-style pair of a decimal CODTIPOPAGO and optional TIPOPAGO text.
 */
namespace FendaNo.Modelo.FM
{
    public class TipoPago_MFM
    {
        public decimal CODTIPOPAGO { get; set; }
        public string? TIPOPAGO { get; set; }
    }
}
