/*
 * Holds a city row with its department code, an alternate code and a nullable zone code.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class Ciudad_MH_TO
    {
        public decimal CODCIUDAD { get; set; }
        public decimal CODDEPARTAMENTO { get; set; }
        public string CIUDAD { get; set; }
        public decimal CODALTERNO { get; set; }
        public Nullable<decimal> CODZONACIUDAD { get; set; }
    }
}
