/*
 * Holds a decimal CODESTADOPASO code together with its ESTADOPASO name string.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoPaso_MFM
    {
        public decimal CODESTADOPASO { get; set; }
        public string ESTADOPASO { get; set; }
    }
}
