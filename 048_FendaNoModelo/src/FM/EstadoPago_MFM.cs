/*
 * Holds a code and its name; MensualidadPago_MFM carries CODESTADOPAGO as a nullable decimal.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoPago_MFM
    {
        public decimal CODESTADOPAGO { get; set; }
        public string ESTADOPAGO { get; set; }
    }
}
