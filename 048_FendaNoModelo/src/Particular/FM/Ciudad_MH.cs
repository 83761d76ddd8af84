/*
 * Stores a city row keyed by a decimal code. It is tied to a decimal department code and has an
 * optional zone code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    //================ CIUDAD ================//
    public class Ciudad_MH
    {
        public decimal CODCIUDAD { get; set; } //PK
        public decimal CODDEPARTAMENTO { get; set; }
        public string CIUDAD { get; set; }
        public decimal? CODZONACIUDAD { get; set; }
    }
}
