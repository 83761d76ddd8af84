/*
 * Holds a code and its name; MensualidadPago_MFM carries CODMEDIOPAGO as a decimal.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class MedioPago_MFM
    {
        public decimal CODMEDIOPAGO { get; set; }
        public string MEDIOPAGO { get; set; }
    }
}
