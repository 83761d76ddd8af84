/*
 * Holds a decimal code and its FACTORTIPO name; Factor_MFM carries the matching CODFACTORTIPO
 * field.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class FactorTipo_MFM
    {
        public decimal CODFACTORTIPO { get; set; }
        public string FACTORTIPO { get; set; }
    }
}
