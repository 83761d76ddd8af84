/*
 * Pairs the CODTIPOPAGO key with its TIPOPAGO text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class TipoPagoAuxilio_MPE_TO
    {
        public decimal CODTIPOPAGO { get; set; }
        public string TIPOPAGO { get; set; }
    }
}
