/*
 * Holds a decimal CODESTADOTRAMITE code together with its ESTADOTRAMITE name string.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoTramite_MFM
    {
        public decimal CODESTADOTRAMITE { get; set; }
        public string ESTADOTRAMITE { get; set; }
    }
}
