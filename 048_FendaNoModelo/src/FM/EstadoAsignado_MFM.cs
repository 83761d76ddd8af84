/*
 * Holds a decimal state code together with its ESTADOASIGNADO name.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoAsignado_MFM
    {
        public decimal CODESTADOASIGNADO { get; set; }
        public string ESTADOASIGNADO { get; set; }
    }
}
