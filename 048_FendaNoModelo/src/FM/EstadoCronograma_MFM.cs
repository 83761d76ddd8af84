/*
 * Holds a code and its name; Cronograma_MFM carries the same CODESTADOCRONOGRAMA field.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EstadoCronograma_MFM
    {
        public decimal CODESTADOCRONOGRAMA { get; set; }
        public string ESTADOCRONOGRAMA { get; set; }
    }
}
